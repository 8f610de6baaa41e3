using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.Models;
using ZenlaNix.SpotLight.UserControls;

namespace ZenlaNix.SpotLight.Common
{
    /// <summary>
    /// Writes the shapes and text of a spotlight or mask window into the document it saves; the
    /// region (drawRect) and the device transform (matrix) are the window's.
    /// </summary>
    public static class FillRectDataHelper
    {
        public static void AddDrawings(FillRectDataRoot fillrectDataRoot, IEnumerable<InkCanvasChildItem> UserPaintObjects, LANTEVANInkCanvas mainCanvas, Matrix matrix, RectangleGeometry drawRect)
        {
            double leftTmp, topTmp;
            foreach (var item in UserPaintObjects)
            {
                // Removed items, ink strokes and eraser marks are not stored as objects;
                // ink travels separately as the base64 ISF data in Strokes.
                if (item.IsRemoved || item.IsStroke || item.UserOperate == UserDrawOpreateType.Eraser) continue;//过滤掉橡皮擦
                topTmp = (double)item.GetValue(InkCanvas.TopProperty);
                leftTmp = (double)item.GetValue(InkCanvas.LeftProperty);
                Point ptLeftTop = new Point(leftTmp, topTmp);
                Point ptRightBottom = new Point(leftTmp + item.ActualWidth, topTmp + item.ActualHeight);
                FillRectDataModel userDrawing = new FillRectDataModel();
                // Line-like items keep their real Start and End points, which preserves
                // their drawing direction; every other kind is saved as its bounding box
                // from InkCanvas Left/Top plus its actual size.
                if (item.UserOperate == UserDrawOpreateType.Line ||
                   item.UserOperate == UserDrawOpreateType.SpotLine ||
                   item.UserOperate == UserDrawOpreateType.Arrow ||
                   item.UserOperate == UserDrawOpreateType.GuideArrow ||
                   item.UserOperate == UserDrawOpreateType.GuideText ||
                   item.UserOperate == UserDrawOpreateType.BackDoor)
                {
                    userDrawing.LeftPointX = item.Start.X;
                    userDrawing.LeftPointY = item.Start.Y;
                    userDrawing.RightPointX = item.End.X;
                    userDrawing.RightPointY = item.End.Y;
                }
                else
                {
                    userDrawing.LeftPointX = leftTmp;
                    userDrawing.LeftPointY = topTmp;
                    userDrawing.RightPointX = ptRightBottom.X;
                    userDrawing.RightPointY = ptRightBottom.Y;
                }

                userDrawing.IsShowRect = item.IsShowRect;
                if (item.UserOperate == UserDrawOpreateType.Text)
                {
                    userDrawing.LeftPointX = ptLeftTop.X;
                    userDrawing.LeftPointY = ptLeftTop.Y;
                    userDrawing.RightPointX = ptRightBottom.X;
                    userDrawing.RightPointY = ptRightBottom.Y;
                    userDrawing.TextFamily = item.TextFamily.ToString();
                    TextBox tb = item.Content as TextBox;
                    userDrawing.Text = tb.Text;
                    userDrawing.TextSize = tb.FontSize;
                    // TextFamily is set twice; the TextBox font family assigned here is
                    // the value that is kept. Content must be a TextBox here.
                    userDrawing.TextFamily = tb.FontFamily.ToString();
                }//其次是手画的圆圈，星星等多边形
                else if (item.UserOperate == UserDrawOpreateType.StarPen || //鼠标的触屏绘制会在此情况下进入
                    (item.OriUserOperate == UserDrawOpreateType.StarPen))
                {
                    userDrawing.UserOperate = UserDrawOpreateType.StarPen;
                    System.Windows.Shapes.Path pp = item.Content as System.Windows.Shapes.Path;
                    if (pp == null || pp.Data == null) continue;
                    userDrawing.PathGeometryData = mainCanvas.GetPathString((PathGeometry)pp.Data);
                    Point point;
                    // PagePoint values are overwritten in place, turning item-relative
                    // points into region fractions, so after saving the item itself holds
                    // the normalized values.
                    foreach (var temp in item.PagePoint)
                    {
                        point = new Point(temp.PointX + leftTmp, temp.PointY + topTmp);
                        // The item's canvas Left/Top is added first, so the fraction is
                        // measured from the canvas origin and not from the item.
                        temp.PointX = point.X / matrix.M11 /drawRect.Rect.Width;
                        temp.PointY = point.Y / matrix.M22 / drawRect.Rect.Height;
                    }
                    userDrawing.IsPagePointHasValue = true;
                    userDrawing.PagePoint = item.PagePoint;
                }
                // Sizes and positions are stored as fractions of the region, not pixels.
                // Example: with M11 = 1 and an 800-wide region, a width or x of 200
                // becomes 0.25. Both axes divide by the region size, so a zero-width or
                // zero-height region gives infinite or NaN values.
                userDrawing.HeightScale = Math.Abs(userDrawing.LeftPointY - userDrawing.RightPointY) / matrix.M22 / drawRect.Rect.Height;
                userDrawing.WidthScale = Math.Abs(userDrawing.RightPointX - userDrawing.LeftPointX) / matrix.M11 / drawRect.Rect.Width;
                userDrawing.DPIScale = matrix.M11;
                userDrawing.PageLeftPointX = userDrawing.LeftPointX / matrix.M11 /drawRect.Rect.Width;
                userDrawing.PageLeftPointY = userDrawing.LeftPointY / matrix.M22 / drawRect.Rect.Height;
                userDrawing.PageRightPointX = userDrawing.RightPointX / matrix.M11 /drawRect.Rect.Width;
                userDrawing.PageRightPointY = userDrawing.RightPointY / matrix.M22 / drawRect.Rect.Height;
                userDrawing.IsPagePointHasValue = true;
                userDrawing.UserOperate = item.UserOperate;
                userDrawing.LineWidth = item.LineWidth;
                userDrawing.Order = item.Order;
                var solidColorBrush = item.Brush as SolidColorBrush;
                // Brush must be a SolidColorBrush. Color.ToString gives the #AARRGGBB
                // form.
                userDrawing.SelectColor = solidColorBrush.Color.ToString();
                fillrectDataRoot.DataList.Add(userDrawing);
            }
        }
    }
}
