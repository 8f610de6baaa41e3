/*
 * Works out where the reader's current pages sit on screen and lays out a magnifier window's drawn
 * shapes over them. ResetPageLocationInfo converts page corners through ucReader into client and
 * then screen coordinates. It publishes the page indices and page count to mTextBookReaderVM,
 * stores the screen positions in fields, and passes the four corners and the zoom ratio to
 * mTextbookOverlay. DrawLineSpotLight takes each paint object's stored page coordinates, shifted
 * by the pdf offsets, through client and screen coordinates into the magnifier's mainCanvas, sizes
 * and places it on the InkCanvas, and then calls CallLastStep. DeleteImportFiles forwards to
 * mPortBookOper when one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using SELMELIO.Logs;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.SelvaRa.Paramter;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.utility;
namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// BaseBookReader.xaml 的交互逻辑
    /// </summary>
    public partial class BaseBookReader
    {
        /// <summary>
        /// Finds four screen corners of the visible spread, all measured from CurLeftPage: the left
        /// edge at page y SinglePageHeight and at page y 0, then the right edge at the same two
        /// heights.
        /// </summary>
        private void ResetPageLocationInfo()
        {
            int left = 0;
            int top = 0;
            // The point at page y SinglePageHeight is paired with the page y 0 point below, and
            // the gap between their screen Y values becomes PageHeight.
            ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(0, ucReader.SinglePageHeight), ref left, ref top);
            System.Drawing.Point pLeftSreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));

            left = 0;
            top = 0;
            ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(0, 0), ref left, ref top);
            System.Drawing.Point pLeftTopScreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));

            System.Drawing.Point pRightSreenXY;
            System.Drawing.Point pRightTopScreenXY;
            // The sheet mode sets both the right page index and how far right the right-edge
            // points lie.
            bool isDoubleSheet = ucReader.IsDoubleSheet();
            mTextBookReaderVM.IsDoubleSheet = isDoubleSheet;

            //获取当前页码（这里默认左页码）
            int currentPage = ucReader.CurLeftPage;
            mTextBookReaderVM.LeftPageIndex = currentPage;
            // TotalCount is the number of entries in DicIndexByPageNum, not a page index.
            mTextBookReaderVM.TotalCount = this.DicIndexByPageNum.Count;
            if (isDoubleSheet)
            {
                // In double-sheet mode the right page follows the left, so left 4 gives right 5.
                // Coordinates stay relative to CurLeftPage, so the right edge is at twice the
                // single width: a width of 600 gives page x 1200.
                mTextBookReaderVM.RightPageIndex = currentPage + 1;
                left = 0;
                top = 0;
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth * 2, ucReader.SinglePageHeight), ref left, ref top);
                pRightSreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));
                left = 0;
                top = 0;
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth * 2, 0), ref left, ref top);
                pRightTopScreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));
            }
            else
            {
                // A right index of 0 means no right page is shown, and the right edge is the left
                // page's own width, such as page x 600.
                mTextBookReaderVM.RightPageIndex = 0;
                left = 0;
                top = 0;
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth, ucReader.SinglePageHeight), ref left, ref top);
                pRightSreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));
                left = 0;
                top = 0;
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth, 0), ref left, ref top);
                pRightTopScreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));
            }

            LeftPageScreenPointX = pLeftSreenXY.X; //放大后的页码相对于窗口左边的距离.
            RightPageScreenPointX = pRightSreenXY.X;
            // Abs keeps the height positive whichever way the two left-edge screen Y values are
            // ordered.
            PageHeight = Math.Abs(pLeftTopScreenXY.Y - pLeftSreenXY.Y);
            PageScreenPointY = pLeftSreenXY.Y;//放大后的页码相对于窗口顶部的距离

            // The next-to-last argument is the zoom ratio, so a current scale of 1.5 over a
            // default of 1.0 passes 1.5. The last argument tells the overlay whether two pages are
            // shown.
            mTextbookOverlay.ResetPageControl(new System.Windows.Point(pLeftSreenXY.X, pLeftSreenXY.Y), new System.Windows.Point(pLeftTopScreenXY.X, pLeftTopScreenXY.Y), new System.Windows.Point(pRightSreenXY.X, pRightSreenXY.Y), new System.Windows.Point(pRightTopScreenXY.X, pRightTopScreenXY.Y), currentSacle / defaultSacle, isDoubleSheet);

            // Called last, after the new screen positions are stored in the fields above.
            RefresMyCollectWindowPosition();
        }

        private void DeleteImportFiles()
        {
            // Does nothing when no mPortBookOper is set.
            if (mPortBookOper != null)
            {
                mPortBookOper.DeleteImportFiles();
            }
        }

        /// <summary>
        /// 把PDF页面贴图拷贝到放大盘后，再把放大盘里的画笔（画的线、箭头等图形）一并拷贝到放大盘里
        /// </summary>
        private void DrawLineSpotLight(SELMELIO.Magnifier.SpotLight.View.MaskProWindowNew proWindow, bool isShowModel)
        {
            Matrix oMatrix = VisualHelper.GetTransformToDevice(this);
            int left, top;
            left = top = 0;

            foreach (var item in proWindow.UserPaintObjects)
            {
                // Null entries and removed objects are skipped and keep their previous layout.
                if (item != null && !item.IsRemoved)
                {
                    // An object without page coordinates is only logged, and it still goes through
                    // the conversion below with whatever page values it holds.
                    if (!item.IsPagePointHasValue)
                    {
                        Console.WriteLine("没有页面坐标");
                    }
                    left = top = 0;
                    // The object takes the per-vertex path when either its current or its original
                    // operation is Polygon.
                    if (item.UserOperate == UserDrawOpreateType.Polygon || item.OriUserOperate == UserDrawOpreateType.Polygon)
                    {
                        //1.每个坐标点转换屏幕坐标
                        foreach (var p in item.PagePoint)
                        {
                            left = top = 0;
                            // Each vertex is shifted by the pdf offsets and converted on its own
                            // page index to client and then screen coordinates. The screen values
                            // are written back into the point for the steps below.
                            this.ucReader.ConvertPageCoordToClientCoord(p.CurrentPageIndex, new System.Drawing.Point((int)p.PagePointX + this.pdfOffsetXValue, (int)p.PagePointY + this.pdfOffsetYValue), ref left, ref top);
                            var screenPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(left, top));
                            p.PointX = screenPoint.X;
                            p.PointY = screenPoint.Y;
                        }

                        //2.转换多边形起点坐标
                        Path ContentObj = item.Content as Path;

                        double xStartPos = 0;
                        double yStartPos = 0;
                        double yEndPos = 0;
                        double xEndPos = 0;
                        // The bounding box is taken per axis, so Start and End need not be
                        // vertices. For example, points (10,40) and (30,20) give Start (10,20) and
                        // End (30,40), both in mainCanvas coordinates.
                        item.Start = proWindow.mainCanvas.PointFromScreen(new System.Windows.Point(item.PagePoint.Min(p => p.PointX), item.PagePoint.Min(p => p.PointY)));
                        item.End = proWindow.mainCanvas.PointFromScreen(new System.Windows.Point(item.PagePoint.Max(p => p.PointX), item.PagePoint.Max(p => p.PointY)));
                        xStartPos = item.Start.X;
                        yStartPos = item.Start.Y;
                        yEndPos = item.End.Y;
                        xEndPos = item.End.X;
                        ContentObj.Name = item.Name;
                        // Full opacity in show mode, otherwise 0.7, and fill and stroke share the
                        // item's brush.
                        ContentObj.Opacity = isShowModel ? 1 : 0.7;
                        ContentObj.Fill = item.Brush;
                        ContentObj.StrokeThickness = item.LineWidth;
                        ContentObj.Stroke = item.Brush;
                        item.Width = Math.Abs(xEndPos - xStartPos);
                        item.Height = Math.Abs(yEndPos - yStartPos);
                        // The polygon is placed on the InkCanvas at the top-left corner of its
                        // bounding box.
                        item.SetValue(InkCanvas.TopProperty, item.Start.Y);
                        item.SetValue(InkCanvas.LeftProperty, item.Start.X);
                        //修改路径数据
                        var points = new List<System.Windows.Point>();
                        System.Windows.Point tempPoint = new System.Windows.Point();
                        foreach (var p in item.PagePoint)
                        {
                            tempPoint = proWindow.mainCanvas.PointFromScreen(new System.Windows.Point(p.PointX, p.PointY));
                            // Vertices become relative to Start, so with Start (10,20) a vertex at
                            // (30,20) becomes (20,0), which matches the InkCanvas placement set
                            // above.
                            points.Add(new System.Windows.Point(tempPoint.X - xStartPos, tempPoint.Y - yStartPos));
                        }

                        PathGeometry g = proWindow.mainCanvas.GetPathFromPoints(points);
                        ContentObj.Data = g;
                        item.Content = ContentObj;
                        // The rebuilt geometry is also kept as a path string in PathGeometryData.
                        item.PathGeometryData = proWindow.mainCanvas.GetPathString((PathGeometry)ContentObj.Data);
                    }
                    else
                    {
                        // Other shapes use two corners: the left point on CurrentPageIndex and the
                        // right point on RightPageIndex, so one shape can span both pages of a
                        // double sheet.
                        if (!this.ucReader.ConvertPageCoordToClientCoord(item.CurrentPageIndex, new System.Drawing.Point((int)item.PageLeftPointX + this.pdfOffsetXValue, (int)item.PageLeftPointY + this.pdfOffsetYValue), ref left, ref top))
                        {
                            //这个方法就是把页面坐标转换成屏幕坐标
                            ucReader.ConvertPageCoordToClientCoord(item.CurrentPageIndex, new System.Drawing.Point((int)item.PageLeftPointX + this.pdfOffsetXValue, (int)item.PageLeftPointY + this.pdfOffsetYValue), ref left, ref top);
                        }
                        var screenPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(left, top));
                        item.Start = new System.Windows.Point(screenPoint.X, screenPoint.Y);
                        left = top = 0;
                        ucReader.ConvertPageCoordToClientCoord(item.RightPageIndex, new System.Drawing.Point((int)item.PageRightPointX + this.pdfOffsetXValue, (int)item.PageRightPointY + this.pdfOffsetYValue), ref left, ref top);
                        screenPoint = this.ucReader.PointToScreenEx(new System.Drawing.Point(left, top));
                        item.End = new System.Windows.Point(screenPoint.X, screenPoint.Y);

                        //每次放大需要转换成相对于屏幕画布的坐标（因为这些坐标是新创建的画布和原画布的坐标差很大）
                        item.Start = proWindow.mainCanvas.PointFromScreen(item.Start);
                        item.End = proWindow.mainCanvas.PointFromScreen(item.End);

                        // Both corners are now in mainCanvas coordinates, and Abs keeps the size
                        // positive even when End lies above or left of Start.
                        double height = Math.Abs(item.End.Y - item.Start.Y);
                        double width = Math.Abs(item.End.X - item.Start.X);
                        item.Height = height;
                        item.Width = width;
                        // The object is anchored at Start whether or not Start is the upper-left
                        // corner.
                        item.SetValue(InkCanvas.TopProperty, item.Start.Y);
                        item.SetValue(InkCanvas.LeftProperty, item.Start.X);

                    }
                }
            }

            // Once every object is laid out, the reader core grid's background is set back to
            // TempReaderCoreBG, and then the magnifier window finishes with CallLastStep.
            this.mTextbookCore.baseGrid.Background = TempReaderCoreBG;
            proWindow.CallLastStep();
        }

    }
}
