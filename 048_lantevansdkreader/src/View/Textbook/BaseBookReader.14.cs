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
        /// Works out where the current page or spread sits on screen, so the page-navigation
        /// overlay can be placed beside it and scaled with it.
        /// </summary>
        private void ResetPageLocationInfo()
        {
            int left = 0;
            int top = 0;
            // Page point (0, SinglePageHeight) is the left edge of the left page at the far
            // vertical edge; together with (0, 0) below it gives the two left corners.
            ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(0, ucReader.SinglePageHeight), ref left, ref top);
            System.Drawing.Point pLeftSreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));

            left = 0;
            top = 0;
            ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(0, 0), ref left, ref top);
            System.Drawing.Point pLeftTopScreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));

            System.Drawing.Point pRightSreenXY;
            System.Drawing.Point pRightTopScreenXY;
            // This is read once and reused, so the VM flag and the choice of right edge below
            // always agree.
            bool isDoubleSheet = ucReader.IsDoubleSheet();
            mTextBookReaderVM.IsDoubleSheet = isDoubleSheet;

            //获取当前页码（这里默认左页码）
            int currentPage = ucReader.CurLeftPage;
            mTextBookReaderVM.LeftPageIndex = currentPage;
            mTextBookReaderVM.TotalCount = this.DicIndexByPageNum.Count;
            if (isDoubleSheet)
            {
                // In a spread the right page always follows the left one, e.g. left 12 gives right
                // 13.
                mTextBookReaderVM.RightPageIndex = currentPage + 1;
                left = 0;
                top = 0;
                // The x coordinate is measured from the left page's origin, so twice the single
                // width reaches the outer edge of the right page, e.g. width 600 gives x = 1200.
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth * 2, ucReader.SinglePageHeight), ref left, ref top);
                pRightSreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));
                left = 0;
                top = 0;
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth * 2, 0), ref left, ref top);
                pRightTopScreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));
            }
            else
            {
                // A right index of 0 tells the VM that no right page is shown in single-page mode.
                mTextBookReaderVM.RightPageIndex = 0;
                left = 0;
                top = 0;
                // With one page, the right edge is one page width from the origin instead of two.
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth, ucReader.SinglePageHeight), ref left, ref top);
                pRightSreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));
                left = 0;
                top = 0;
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth, 0), ref left, ref top);
                pRightTopScreenXY = ucReader.PointToScreen(new System.Drawing.Point(left, top));
            }

            LeftPageScreenPointX = pLeftSreenXY.X; //放大后的页码相对于窗口左边的距离.
            RightPageScreenPointX = pRightSreenXY.X;
            // Abs keeps the height positive whichever of the two corners lies higher on screen.
            PageHeight = Math.Abs(pLeftTopScreenXY.Y - pLeftSreenXY.Y);
            PageScreenPointY = pLeftSreenXY.Y;//放大后的页码相对于窗口顶部的距离

            // The last argument is the zoom relative to the default, e.g. 1.5 / 1.0 = 1.5, so the
            // controls scale with the page.
            mTextbookOverlay.ResetPageControl(new System.Windows.Point(pLeftSreenXY.X, pLeftSreenXY.Y), new System.Windows.Point(pLeftTopScreenXY.X, pLeftTopScreenXY.Y), new System.Windows.Point(pRightSreenXY.X, pRightSreenXY.Y), new System.Windows.Point(pRightTopScreenXY.X, pRightTopScreenXY.Y), currentSacle / defaultSacle, isDoubleSheet);

            // Runs after the page positions above are stored, because the window position is
            // derived from them.
            RefresMyCollectWindowPosition();
        }

        /// <summary>
        /// Does nothing when no import operation has been created.
        /// </summary>
        private void DeleteImportFiles()
        {
            if (mPortBookOper != null)
            {
                mPortBookOper.DeleteImportFiles();
            }
        }

        private int offsetPageX;

        /// <summary>
        /// 在放大盘放大后，动态创建放大盘，将当前的放大盘的PDF页面用图片贴在新的放大盘上
        /// </summary>
        public void ScaleSpotlight(SELMELIO.Magnifier.SpotLight.View.MaskWindowNew maskWindow, SELMELIO.Magnifier.SpotLight.View.FullScreenEventArgs e)
        {
            SELMELIO.Reader.NewImageMaste newMaster = new SELMELIO.Reader.NewImageMaste();
            // Removing before adding keeps a single subscription even if the handler was already
            // attached.
            newMaster.LoadImageCompleted -= NewMaster_LoadImageCompleted;
            newMaster.LoadImageCompleted += NewMaster_LoadImageCompleted;
            newMaster.DialogClosed = (sender2, e2) =>
            {
                // An ImageBrush background is left in place; otherwise the saved default is
                // restored if one exists.
                if (!(this.mTextbookCore.baseGrid.Background is ImageBrush) && DefaultReaderCoreBG != null)
                {
                    this.mTextbookCore.baseGrid.Background = DefaultReaderCoreBG;
                }
                if (sender2 is SELMELIO.Magnifier.SpotLight.View.MaskWindowNew)
                {
                    var dl2 = sender2 as SELMELIO.Magnifier.SpotLight.View.MaskWindowNew;
                    if (dl2 == null) return;
                    // Clears the owner and every callback before disposing, so the closed window
                    // no longer calls back into this reader.
                    dl2.Owner = null;
                    dl2.WhenUserClickZoomInHandler = null;
                    dl2.Closed -= MaskWindow_Closed;
                    dl2.ReOpenMaskWindowHandler = null;
                    dl2.MoveCenterHandler = null;
                    // The spotlight shifts the reader with a margin, so the margin is reset before
                    // the normal view returns.
                    this.ucReader.Margin = new Thickness(0);
                    dl2?.Dispose();
                    dl2?.Close();
                    dl2 = null;
                    // The toolbar is touched through the dispatcher because this handler may run
                    // off the UI thread.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        this.mBookToolBar.ShowToolBar();
                    }));
                    this.Textbook_OnRestore();
                    this.Activate();
                }
            };
        }

        public void ScaleDynamicClips(SELMELIO.Magnifier.SpotLight.View.MaskProWindowNew proWindow, SELMELIO.Magnifier.SpotLight.View.FullScreenEventArgs e)
        {
            proWindow.DialogClosed = (sender, e2) =>
            {
                Task task = new Task(() =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Restores the margin saved in tempThickness when the clip was opened, and
                        // resets both scale values to 1.
                        ucReader.Margin = tempThickness;
                        tempScale = 1;
                        this.scale = 1;

                        //恢复放大时的样式
                        this.Textbook_OnRestore();
                    }));
                    Thread.Sleep(500);
                });
                task.ContinueWith(t =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        var win = sender as Window;
                        if (win != null)
                        {
                            // A window stored in Tag is closed before the window that holds it.
                            if (win.Tag != null)
                            {
                                (win.Tag as Window)?.Close();
                            }
                            win.Close();
                        }
                    }));
                });
            };
        }

        /// <summary>
        /// Moves the reader with a margin so that the spotlight rectangle ends up centred in the
        /// work area.
        /// </summary>
        public void MoveRectCenterStep2(SELMELIO.Magnifier.SpotLight.View.MaskProWindowNew proWindow)
        {
            int left;
            int top;

            // Only logs; the conversion below still runs with index -1.
            if (proWindow.CurrentPageIndex == -1) { LogHelper.Instance.Error("方法[MoveRectCenterStep2，所在行1238]检测到当前页索引为-1"); }

            left = top = 0;
            this.ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY), ref left, ref top);
            var curWin = this.ucReader.PointToScreenEx(new System.Drawing.Point(left, top));
            // Device-to-DIP matrix, so the screen pixels below can be compared with
            // SystemParameters.WorkArea, which uses DIPs.
            Matrix m = SELMELIO.Utilities.VisualHelper.GetTransformFromDevice(this);
            var leftWindow = m.Transform(new System.Windows.Point(curWin.X, curWin.Y));
            Vector lastSpotTopLeft = new Vector(leftWindow.X, leftWindow.Y);

            int rleft = 0, rtop = 0;
            this.ucReader.ConvertPageCoordToClientCoord(proWindow.RightPageIndex, new System.Drawing.Point((int)proWindow.PageRightPointX, (int)proWindow.PageRightPointY), ref rleft, ref rtop);
            var rightCurWin = this.ucReader.PointToScreenEx(new System.Drawing.Point(rleft, rtop));
            var rightWindow = m.Transform(new System.Windows.Point(rightCurWin.X, rightCurWin.Y));
            // Width and height come from the two opposite corners; Abs keeps them positive
            // whatever their order.
            double lastSpotWidth = Math.Abs(leftWindow.X - rightWindow.X);
            double lastSpotHeigh = Math.Abs(leftWindow.Y - rightWindow.Y);

            System.Drawing.Point _curWin = this.ucReader.PointToScreenEx(new System.Drawing.Point(0, 0));
            // The reader origin is scaled into DIPs with the same matrix, e.g. 300 px at 150% (M11
            // = 0.667) gives 200.
            _curWin.X = (int)(_curWin.X * m.M11);
            _curWin.Y = (int)(_curWin.Y * m.M22);
            // Centred top-left corner, e.g. work area 1920 wide and spot 800 wide gives (1920 -
            // 800) / 2 = 560.
            double blackSpotLeft = (SystemParameters.WorkArea.Width - lastSpotWidth) / 2;
            double blackSpotTop = (SystemParameters.WorkArea.Height - lastSpotHeigh) / 2;
            var spotCenter = new Vector(blackSpotLeft, blackSpotTop);
            // How far the spot has to move to reach the centre.
            var gap = Vector.Subtract(spotCenter, lastSpotTopLeft);
            // Adding the reader origin turns the move into a margin measured from the reader's
            // container.
            double left2 = gap.X + Math.Abs(_curWin.X);
            double top2 = gap.Y + Math.Abs(_curWin.Y);

            // Records which page lies under the new top-left corner of the centred spot.
            this.ucReader.ScreenPointToPagePoint(blackSpotLeft, blackSpotTop, ref this.leftTopPageIndex);
            // The same value is used on both sides, so the reader keeps its size while it moves.
            this.ucReader.Margin = new Thickness(left2, top2, left2, top2);
            // Tells the window that step 3 may run next.
            proWindow.isCallMoveStep3 = true;
        }

        /// <summary>
        /// 保持聚焦放大盘的窗口文档框始终在屏幕的中央
        /// </summary>
        /// <param name="proWindow"></param>
        public void MoveRectCenterStep3(SELMELIO.Magnifier.SpotLight.View.MaskProWindowNew proWindow)
        {
            if (proWindow == null) return;

            if (proWindow.CurrentPageIndex == -1) { LogHelper.Instance.Error("方法[MoveRectCenterStep3，所在行1290]检测到当前页索引为-1"); }

            int left = 0;
            int top = 0;
            // Unlike step 2, these points stay in raw screen pixels; MoveSpotWindow receives them
            // unconverted.
            this.ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY), ref left, ref top);
            var ps = this.ucReader.PointToScreenEx(new System.Drawing.Point(left, top));
            System.Windows.Point leftWindow = new System.Windows.Point(ps.X, ps.Y);

            int rleft = 0, rtop = 0;
            this.ucReader.ConvertPageCoordToClientCoord(proWindow.RightPageIndex, new System.Drawing.Point((int)proWindow.PageRightPointX, (int)proWindow.PageRightPointY), ref rleft, ref rtop);
            var rightCurWin = this.ucReader.PointToScreenEx(new System.Drawing.Point(rleft, rtop));
            System.Windows.Point rightWindow = new System.Windows.Point(rightCurWin.X, rightCurWin.Y);
            // Render priority defers the move until the pending margin change has been laid out.
            proWindow.mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                proWindow?.MoveSpotWindow(leftWindow, rightWindow, ResizeChildren);
            }), DispatcherPriority.Render);
        }

        public void MoveRectCenter(SELMELIO.Magnifier.SpotLight.View.MaskProWindowNew proWindow)
        {
            float left = (float)proWindow.PageLeftPointX;
            int _left = 0;
            int _top = 0;
            if (proWindow.CurrentPageIndex == -1) { LogHelper.Instance.Error("方法[MoveRectCenter，所在行1451]检测到当前页索引为-1"); }
            this.ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY), ref _left, ref _top);
            float top = (float)proWindow.PageLeftPointY;
            int left2 = 0;
            int top2 = 0;
            this.ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)left, (int)top), ref left2, ref top2);

            this.offsetPageX = left2 - _left;
            // Scrolls the reader so the clip's top-left page point comes into view.
            this.ucReader.GoToPagePos(proWindow.CurrentPageIndex, left, top);
            proWindow.isCallMove = true;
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
                if (item != null && !item.IsRemoved)
                {
                    // Only logs; the item is still converted using its stored page coordinates.
                    if (!item.IsPagePointHasValue)
                    {
                        Console.WriteLine("没有页面坐标");
                    }
                    left = top = 0;
                    if (item.UserOperate == UserDrawOpreateType.Polygon || item.OriUserOperate == UserDrawOpreateType.Polygon)
                    {
                        //1.每个坐标点转换屏幕坐标
                        foreach (var p in item.PagePoint)
                        {
                            left = top = 0;
                            // The PDF offsets are added before conversion so the shapes line up
                            // with the rendered page.
                            this.ucReader.ConvertPageCoordToClientCoord(p.CurrentPageIndex, new System.Drawing.Point((int)p.PagePointX + this.pdfOffsetXValue, (int)p.PagePointY + this.pdfOffsetYValue), ref left, ref top);
                            var ss = this.ucReader.PointToScreenEx(new System.Drawing.Point(left, top));
                            p.PointX = ss.X;
                            p.PointY = ss.Y;
                        }


                        //2.转换多边形起点坐标
                        Path ContentObj = item.Content as Path;

                        double xStartPos = 0;
                        double yStartPos = 0;
                        double yEndPos = 0;
                        double xEndPos = 0;
                        // Start and End span the bounding box of all polygon points, in canvas
                        // coordinates.
                        item.Start = proWindow.mainCanvas.PointFromScreen(new System.Windows.Point(item.PagePoint.Min(p => p.PointX), item.PagePoint.Min(p => p.PointY)));
                        item.End = proWindow.mainCanvas.PointFromScreen(new System.Windows.Point(item.PagePoint.Max(p => p.PointX), item.PagePoint.Max(p => p.PointY)));
                        xStartPos = item.Start.X;
                        yStartPos = item.Start.Y;
                        yEndPos = item.End.Y;
                        xEndPos = item.End.X;
                        ContentObj.Name = item.Name;
                        // Shapes are fully opaque in show mode and 70% opaque otherwise.
                        ContentObj.Opacity = isShowModel ? 1 : 0.7;
                        ContentObj.Fill = item.Brush;
                        ContentObj.StrokeThickness = item.LineWidth;
                        ContentObj.Stroke = item.Brush;
                        item.Width = Math.Abs(xEndPos - xStartPos);
                        item.Height = Math.Abs(yEndPos - yStartPos);
                        item.SetValue(InkCanvas.TopProperty, item.Start.Y);
                        item.SetValue(InkCanvas.LeftProperty, item.Start.X);
                        //修改路径数据
                        var points = new List<System.Windows.Point>();
                        System.Windows.Point tempPoint = new System.Windows.Point();
                        foreach (var p in item.PagePoint)
                        {
                            tempPoint = proWindow.mainCanvas.PointFromScreen(new System.Windows.Point(p.PointX, p.PointY));
                            // Points are made relative to Start, because the item itself is placed
                            // at Start on the canvas.
                            points.Add(new System.Windows.Point(tempPoint.X - xStartPos, tempPoint.Y - yStartPos));
                        }

                        PathGeometry g = proWindow.mainCanvas.GetPathFromPoints(points);
                        ContentObj.Data = g;
                        item.Content = ContentObj;
                        // Keeps the string form of the path in step with the geometry just set.
                        item.PathGeometryData = proWindow.mainCanvas.GetPathString((PathGeometry)ContentObj.Data);
                    }
                    else
                    {
                        // If the first conversion reports failure, it is tried once more with the
                        // same input.
                        if (!this.ucReader.ConvertPageCoordToClientCoord(item.CurrentPageIndex, new System.Drawing.Point((int)item.PageLeftPointX + this.pdfOffsetXValue, (int)item.PageLeftPointY + this.pdfOffsetYValue), ref left, ref top))
                        {
                            //这个方法就是把页面坐标转换成屏幕坐标
                            ucReader.ConvertPageCoordToClientCoord(item.CurrentPageIndex, new System.Drawing.Point((int)item.PageLeftPointX + this.pdfOffsetXValue, (int)item.PageLeftPointY + this.pdfOffsetYValue), ref left, ref top);
                        }
                        var ss = this.ucReader.PointToScreenEx(new System.Drawing.Point(left, top));
                        item.Start = new System.Windows.Point(ss.X, ss.Y);
                        left = top = 0;
                        ucReader.ConvertPageCoordToClientCoord(item.RightPageIndex, new System.Drawing.Point((int)item.PageRightPointX + this.pdfOffsetXValue, (int)item.PageRightPointY + this.pdfOffsetYValue), ref left, ref top);
                        ss = this.ucReader.PointToScreenEx(new System.Drawing.Point(left, top));
                        item.End = new System.Windows.Point(ss.X, ss.Y);

                        //每次放大需要转换成相对于屏幕画布的坐标（因为这些坐标是新创建的画布和原画布的坐标差很大）
                        item.Start = proWindow.mainCanvas.PointFromScreen(item.Start);
                        item.End = proWindow.mainCanvas.PointFromScreen(item.End);

                        double height = Math.Abs(item.End.Y - item.Start.Y);
                        double width = Math.Abs(item.End.X - item.Start.X);
                        item.Height = height;
                        item.Width = width;
                        item.SetValue(InkCanvas.TopProperty, item.Start.Y);
                        item.SetValue(InkCanvas.LeftProperty, item.Start.X);

                    }
                }
            }

            // Restores the background saved before the clip opened, then lets the window run its
            // final step.
            this.mTextbookCore.baseGrid.Background = TempReaderCoreBG;
            proWindow.CallLastStep();
        }

        /// <summary>
        /// 打开动态题干
        /// </summary>
        /// <param name="fillRectData2"></param>
        /// <param name="isShowModel"></param>
        public void OpenDynamicClips(FillRectDataRoot fillRectData2, bool isShowModel, string id, bool isFromPreviewFun, object obj)
        {
            // Marshals onto the UI thread; AData is null when obj is not BookResAnalyticsData.
            Dispatcher.Invoke(new Action(() =>
            {
                this.Textbook_OnRestore();

                lantevan.sdk.reader.TextbookUtils.BookResAnalyticsData AData = obj as lantevan.sdk.reader.TextbookUtils.BookResAnalyticsData;
                this.OpenDynamicClips(fillRectData2, isShowModel, id, isFromPreviewFun, AData);
            }));
        }

        /// <summary>
        /// 打开动态题干
        /// </summary>
        /// <param name="fillRectData"></param>
        /// <param name="isShowModel"></param>
        public void OpenDynamicClips(FillRectDataRoot fillRectData, bool isShowModel, string id, bool isFromPreviewFun, lantevan.sdk.reader.TextbookUtils.BookResAnalyticsData AData)
        {
            Dispatcher.Invoke(new Action(() => {
                SELMELIO.Magnifier.SpotLight.View.MaskProWindowNew proWindow = new SELMELIO.Magnifier.SpotLight.View.MaskProWindowNew();

                proWindow.UseAnalytics(this.CurAnalyticsData);

                proWindow.WhenOpenActivityClose += this.ucReader.OnSizeChanged;
                proWindow.WhenUserClickZoomInHandler = (s, e) => ScaleDynamicClips(proWindow, e);
                
                proWindow.mainCanvas.Background = new SolidColorBrush(Colors.Transparent);
                proWindow.AllowsTransparency = false;
                proWindow.ucReader = this.ucReader;
                // The page offset is set before PageScrollX reads it back.
                this.ucReader.ZoomBorder.Offset = IGetUcmodes.GetPageUcmodes();
                tempScale = fillRectData.BestSuitableZoomScale;
                tempThickness = fillRectData.BestSuitableMargin.ToThickness();

                proWindow.PageScrollX = ucReader.ZoomBorder.Offset.X;//在翻页时，每页偏移量为这个  
                
                //获取当前页面的宽度已经PDF的宽度
                //获取离开当前动态题干时的的页面位置
                {
                    // Requires mDicComponentPageMargin to hold the current page, otherwise the
                    // indexer throws; the distance is stored as a positive value.
                    this.offsetPageX = Math.Abs(-(int)(mDicComponentPageMargin[ucReader.CurrentPage].Left  - tempThickness.Left));
                }
                
                // Requires key 2 in mDicComponentPageMargin; its Top is used as the scroll step
                // per page.
                proWindow.PageScrollY = this.mDicComponentPageMargin[2].Top;//在翻页时，每页偏移量为这个       

                int left = 0;
                int top = 0;

                // A missing index (-1) is replaced with the reader's current page before any
                // coordinate conversion.
                if (proWindow.CurrentPageIndex == -1)
                {
                    proWindow.CurrentPageIndex = this.ucReader.CurrentPage;
                    LogHelper.Instance.Debug("方法[OpenDynamicClips，所在行1622]检测到当前页索引为-1，值修复为：" + this.ucReader.CurrentPage);
                }
               
                this.ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY), ref left, ref top);
                proWindow.UserDrawInkModels = this.mAllDrawInkModels;
                System.Drawing.Point point = this.ucReader.PointToScreenEx(new System.Drawing.Point(left, top));
                proWindow.Left = point.X;
                proWindow.Top = point.Y;
                proWindow.id = id;
                // On close, margin and scale go back to the values saved above before the window
                // itself is closed.
                proWindow.DialogClosed = (sender2, e2) => {
                    Task task = new Task(() => {
                        this.mBookToolBar.HideToolBar();
                        if (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsTeaching)
                        {
                            this.mBookToolBar.SetMagnifierVisible(false);
                        }
                        else
                        {
                            this.mBookToolBar.HideToolBar();
                        }
                        Dispatcher.Invoke(new Action(() => {
                            ucReader.Margin = tempThickness;
                            tempScale = 1;
                            this.scale = 1;

                            //恢复放大时的样式
                            this.Textbook_OnRestore();
                        }));
                        
                        Thread.Sleep(500);
                    });
                    task.ContinueWith(t=>{
                        // The callback is cleared after one call, so it fires only once per
                        // opening.
                        this.OpenedDynamicClips?.Invoke();
                        this.OpenedDynamicClips = null;
                        Dispatcher.Invoke(new Action(() => {
                            var win = sender2 as Window;
                            if (win != null)
                            {
                                if (win.Tag != null)
                                {
                                    (win.Tag as Window)?.Close();
                                }
                                win.Close();
                            }
                        }));
                    });
                };
                if (SELMELIO.Configuration.Config.Instance.DygjRemberPosition)
                {
                    mUserRes1Oper.SetDygjRemberPosition(fillRectData, this.BookID, this.mDicComponentPageMargin);
                }
                
                // Children are sized before Show so the first frame already has the right layout.
                proWindow.ResizeChildren(proWindow, false);
                proWindow.Show();

                proWindow.ScrollViewer.Focus();
                proWindow.SettingFill();//设置填填空题情况
                proWindow.ReferWin = this;
                if (isFromPreviewFun)
                {
                    var pt = new System.Windows.Size(this.ParentWidth, this.PageHeight);
                    System.Windows.Size size;
                    proWindow.id = string.Empty;
                    var path = Base.BaseHelper.Instance.GetMaskPreviewAnswer(proWindow, this.BookPath + "\\" + PathUtil.GetDygjImageDir(), this.BookPath + "\\" + PathUtil.GetDygjImageDir(), fillRectData, pt, out size, null);
                    this.TempReaderCoreBG = this.mTextbookCore.baseGrid.Background;
                    if (path != null)
                    {
                        this.mTextbookCore.baseGrid.Background = this.TempReaderCoreBG;
                        var brush = mTextbookCore.baseGrid.Background as ImageBrush;
                        if (brush != null)
                        {
                            float bgWidth = (float)Math.Abs(fillRectData.WholeData.MaskWholePos.RightTopPointX - fillRectData.WholeData.MaskWholePos.LeftBottomPointX);
                            float bgHeight = (float)Math.Abs(fillRectData.WholeData.MaskWholePos.LeftBottomPointY - fillRectData.WholeData.MaskWholePos.RightTopPointY);
                            System.Drawing.Point EnlargeLeftTopPos ,EnlargeRightBottomPos ;
                            this.ucReader.ConvertPageCoordToScreenCoord(fillRectData.WholeData.MaskWholePos.PageIndex, new System.Drawing.Point((int)fillRectData.WholeData.MaskWholePos.LeftTopPointX, (int)fillRectData.WholeData.MaskWholePos.LeftTopPointY), out EnlargeLeftTopPos);
                            this.ucReader.ConvertPageCoordToScreenCoord(fillRectData.WholeData.MaskWholePos.PageIndex, new System.Drawing.Point((int)fillRectData.WholeData.MaskWholePos.RightTopPointX, (int)fillRectData.WholeData.MaskWholePos.RightTopPointY), out EnlargeRightBottomPos);
                            
                            var bgwidth = Math.Abs(EnlargeRightBottomPos.X - EnlargeLeftTopPos.X);
                            var bgheight = Math.Abs(EnlargeRightBottomPos.Y - EnlargeLeftTopPos.Y);

                            //图片实际大小转化为与屏幕分辨率相符的大小
                            System.Drawing.Size size2 = new System.Drawing.Size((int)(size.Width * 96 / BaseBookReader.FixedDpi), (int)(size.Height * 96 / BaseBookReader.FixedDpi));

                            string tempLocation = path;
                            // A path that does not exist as given is treated as relative to
                            // appPath.
                            if (!System.IO.File.Exists(tempLocation))
                            {
                                tempLocation = System.IO.Path.Combine(appPath, tempLocation);
                            }

                            ImageBrush bab = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new Uri(tempLocation)));
                            if (true)
                            {
                                #region 设置新的背景图

                                //背景图固定大小
                                bab.Stretch = Stretch.Fill;
                                bab.AlignmentX = AlignmentX.Left;
                                bab.AlignmentY = AlignmentY.Top;

                                //获取整体背景图区域
                                //放大的大小比例
                                var scaleX = 1.0;
                                var scaleY = 1.0;
                                //设置包含题干的区域裁剪
                                System.Drawing.Point pp;
                                //1.获取顶点位置
                                this.ucReader.ConvertPageCoordToScreenCoord(fillRectData.WholeData.MaskWholePos.PageIndex, EnlargeLeftTopPos, out pp);//修复坐标左移错误,左移主要是PDF跨页造成
                                var xyLeftTopY = pp;
                                //2.x轴偏移量占背景图的比例
                                var offsetX = (xyLeftTopY.X - this.mDicComponentPageMargin[0].Left) / scaleX;
                                //3.y轴偏移量占背景图的比例
                                var offsetY = (xyLeftTopY.Y - this.mDicComponentPageMargin[0].Top) / scaleY;
                                //宽度需要转换大小
                                var wid = Math.Min(bgwidth, this.mDicComponentPageMargin[0].Width);
                                var hei = Math.Min(bgheight, this.mDicComponentPageMargin[0].Height);
                                //4.宽度占背景图的比例
                                var offsetWid = wid / scaleX;
                                //5.高度占背景图的比例
                                var offsetHei = hei / scaleY;

                                // Top offsets of the first two and last two pages are clamped to 0
                                // when positive; ContainsKey guards short books.
                                if (mDicComponentPageMargin.ContainsKey(0) && this.mDicComponentPageMargin[0].Top > 0)
                                {
                                    this.mDicComponentPageMargin[0].Top = 0;
                                }
                                if (mDicComponentPageMargin.ContainsKey(1) && this.mDicComponentPageMargin[1].Top > 0)
                                {
                                    this.mDicComponentPageMargin[1].Top = 0;
                                }
                                if (mDicComponentPageMargin.ContainsKey(this.ucReader.PageCounter - 1) && this.mDicComponentPageMargin[this.ucReader.PageCounter - 1].Top > 0)
                                {
                                    this.mDicComponentPageMargin[this.ucReader.PageCounter - 1].Top = 0;
                                }
                                if (mDicComponentPageMargin.ContainsKey(this.ucReader.PageCounter - 2) && this.mDicComponentPageMargin[this.ucReader.PageCounter - 2].Top > 0)
                                {
                                    this.mDicComponentPageMargin[this.ucReader.PageCounter - 2].Top = 0;
                                }

                                //当题干完全在上一页，可用下面方法
                                if (fillRectData.WholeData.MaskWholePos.PageIndex != fillRectData.WholeData.MaskWholePos.RightPageIndex)
                                {
                                    bab.Viewbox = new Rect(6000/ size.Width, Math.Abs(this.mDicComponentPageMargin[fillRectData.WholeData.MaskWholePos.PageIndex].Top / size2.Height), bgWidth / size.Width, bgHeight / size.Height);
                                }
                                else
                                {
                                    // Same page: only the vertical offset is taken, as a fraction
                                    // of the image height.
                                    bab.Viewbox = new Rect(0, offsetY / size.Height, bgWidth / size.Width, bgHeight / size.Height);
                                }
                                bab.ViewportUnits = BrushMappingMode.Absolute;//设置视图大小

                                #endregion

                                // Copies only the image into the existing brush, so its other
                                // settings stay in place.
                                brush.ImageSource = bab.ImageSource;
                            }
                        }

                        //需要先处理UI的动作
                        this.DefaultReaderCoreBG = brush;

                        // The reader is disabled while the overlay is shown, so page input goes
                        // only to the overlay.
                        this.ucReader.IsEnabled = false;
                        isDrawingLine = false;
                        mTextbookCore.baseGrid.Background = brush;
                        proWindow.SetBackground(background, RefusePath, point.X, point.Y);
                        proWindow.isShowMaskGridLinesWhenInit = true;
                        proWindow.Topmost = true;
                        mBookToolBar.HideToolBar();
                        mBookToolBar.CloseAllPop();

                        LogHelper.Instance.Debug("预览动态题干：" + path);
                        proWindow.IsDygjLazyInit = false;
                        this.BookPageInit?.Invoke();

                        //刷新页面执行项
                        if (CommonParamter.Instance.IsTeaching)
                        {
                            this.mBookToolBar.SetMagnifierVisible(false);
                        }
                        else
                        {
                            mBookToolBar.HideToolBar();
                        }
                        // Statistics are updated only when this book has an entry.
                        if (SELMELIO.SelvaRa.Paramter.PrintHelper.BookStatistics(BookID) != null)
                        {
                            SELMELIO.SelvaRa.Paramter.PrintHelper.BookStatistics(BookID).dygjState = true;
                            this.mTextbookCore.baseGrid.Background = this.DefaultReaderCoreBG;
                        }
                    }
                    return;
                }
                else
                {
                    OpenDynamicClips(fillRectData, isShowModel, id, isFromPreviewFun);
                    return;
                }
            }));
        }
    }
}
