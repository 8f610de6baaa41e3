/*
 * An InkCanvas that enlarges or shrinks its mask rectangle, its overlaid elements and its ink by a
 * shared Scale factor when switching between a normal and an enlarged view. UpdateUI resizes
 * maskRectFill through UpdateRect, walks UserPaintObjects to redraw arrows and resize other
 * elements and text boxes, and then rescales all strokes as one block. MoveSelection does the
 * stroke rescale by building a matrix with MapRectToRect and applying it through TransformStrokes.
 * Each element's IsFullScreen flag records whether it is currently enlarged, so non-arrow elements
 * are not scaled twice in the same direction. IsWidth picks the axis that Scale applies to, and
 * the other axis follows the aspect ratio.
 */
using SELMELIO.Enums;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;

namespace SELMELIO.SpotLightLib.SpotLight.UserControls
{
    public class FillCanvas : InkCanvas, IDisposable
    {

        /// <summary>
        /// 资源是否被释放
        /// </summary>
        private bool _disposed = false;

        #region Content是否满屏

        /// <summary>
        /// Content是否满屏
        /// </summary>
        public bool IsFullScreen  { get; set; }

        #endregion

        #region 内容是否根据宽缩放

        /// <summary>
        /// 内容是否根据宽缩放
        /// </summary>
        public bool IsWidth { get; set; }

        #endregion

        #region 遮罩层，鼠标会在遮罩层上进行绘制

        /// <summary>
        /// 遮罩层，鼠标会在遮罩层上进行绘制
        /// </summary>
        public Rectangle maskRectFill = new Rectangle();

        #endregion

        #region 当前绘图涂层操作类型（画笔、形状、选择等）

        public UserDrawOpreateType UserOperate { get; set; }

        #endregion

        #region 自定义放大倍数

        /// <summary>
        /// Shared by UpdateRect and UpdateUI: enlarging multiplies the chosen axis by this value
        /// and shrinking divides by it. The default of 1 leaves every size unchanged, and a value
        /// of 0 makes the shrink divisions produce infinities.
        /// </summary>
        public double Scale { get; set; } = 1;

        #endregion

        #region 涂层上绘制的所有画笔、形状、文本等

        /// <summary>
        /// The elements that UpdateUI rescales. Each entry's VisualObject has its InkCanvas Left
        /// and Top values read and written there, and arrows also have their stored mouse points
        /// rewritten.
        /// </summary>
        public List<VisualObjectModel> UserPaintObjects = new List<VisualObjectModel>();

        #endregion



        static FillCanvas()
        {
        }

        public FillCanvas()
        {
        }


        #region 使Ink的区域往下移动一段距离

        /// <summary>
        /// 使Ink的区域往下移动一段距离
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public void UpdateStrokesLocation(double offsetX, double offsetY)
        {
            // With no ink there are no selection bounds to move, so nothing happens.
            if (Strokes.Count > 0)
            {
                // Selecting every stroke makes GetSelectionBounds return the bounding box of all
                // the ink.
                Select(Strokes);
                Rect rect = GetSelectionBounds();
                double width = rect.Width;
                double height = rect.Height;
                Rect result = new Rect();
                // The offsets are subtracted, so positive values move the ink left and up. For
                // example, bounds at (50, 80) with offsets (10, 30) give a target origin of (40,
                // 50).
                Point resultPoint = new Point(rect.Location.X - offsetX, rect.Location.Y - offsetY);


                result.Location = resultPoint;
                result.Width = width;
                result.Height = height;
                // Both rects have the same size, so MapRectToRect yields scales of 1 and the move
                // is a pure translation by (-offsetX, -offsetY).
                MoveSelection(rect, result);
            }
        }

        #endregion

        #region 计算matrix，作为移动单位

        /// <summary>
        /// 计算matrix，作为移动单位
        /// </summary>
        /// <param name="target"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        private static Matrix MapRectToRect(Rect target, Rect source)
        {
            // Maps source onto target: each axis scales by the ratio of the sizes, then shifts so
            // that source's top-left lands on target's top-left. For example, source (10, 10,
            // 100×50) to target (20, 40, 200×100) gives scales 2 and 2 and offsets 0 and 20, which
            // sends (10, 10) to (20, 40). A source of zero width or height divides by zero.
            double xScale = target.Width / source.Width;
            double xOffset = target.Left - (xScale * source.Left);
            double yScale = target.Height / source.Height;
            double yOffset = target.Top - (yScale * source.Top);
            return new Matrix(xScale, 0.0, 0.0, yScale, xOffset, yOffset);
        }

        #endregion

        #region 将笔记进行平移

        /// <summary>
        /// 将笔记进行平移
        /// </summary>
        /// <param name="previousRect"></param>
        /// <param name="newRect"></param>
        public void MoveSelection(Rect previousRect, Rect newRect)
        {
            // The arguments are in reverse order because MapRectToRect takes the target first.
            Matrix matrix = MapRectToRect(newRect, previousRect);
            if (Strokes.Count > 0)
            {
                // The whole Strokes collection is transformed, not just the current selection.
                // Callers in this class select all strokes before measuring, so previousRect
                // describes the same set.
                TransformStrokes(Strokes, matrix);
            }
            // Asks the enclosing scroll hosts to bring the new area into view.
            BringIntoView(newRect);
            // After any move or rescale the canvas stops taking ink until the editing mode is set
            // again.
            base.EditingMode = InkCanvasEditingMode.None;
        }

        #endregion

        #region Ink缩放

        /// <summary>
        /// Ink缩放
        /// </summary>
        /// <param name="strokes">需要进行变化的Ink集合</param>
        /// <param name="matrix">ink的坐标计算</param>
        internal void TransformStrokes(StrokeCollection strokes, Matrix matrix)
        {
            // Passing false leaves stylus tip sizes untouched, so stroke thickness stays the same
            // while positions and lengths scale.
            strokes.Transform(matrix, false);
        }

        #endregion

        /// <summary>
        /// 根据全屏参数更新画笔/图形的大小 
        /// </summary>
        /// <param name="isFullScreen">isFullScreen==true,全屏模式，画笔大小在非全屏基础上Scale倍;isFullScreen==false,非全屏模式，画笔大小在非全屏基础上1/Scale  倍</param>
        public void UpdateUI(bool isFullScreen = true)
        {
            // UpdateRect decides whether to enlarge or shrink the mask from the IsFullScreen
            // property, not from this method's isFullScreen argument.
            UpdateRect();
            foreach (var element in UserPaintObjects)
            {
                if (element != null)
                {
                    // Arrows are Path objects and are rebuilt from their stored endpoints rather
                    // than resized by width and height.
                    if (element.VisualObject is Path)
                    {
                        var path = element.VisualObject as Path;
                        if (path == null)
                        {
                            return;
                        }


                        // Both points are scaled by Scale on both axes: with Scale 1.5, start
                        // (10, 20) and end (110, 70) become (15, 30) and (165, 105).
                        // Arrows switch on their own flag, not on isFullScreen: each call enlarges
                        // a normal arrow or shrinks an enlarged one.
                        if (!element.IsFullScreen)
                        {
                            element.MouseStartPoint = new Point(element.MouseStartPoint.X * Scale, element.MouseStartPoint.Y * Scale);
                            element.MouseMovePoint = new Point(element.MouseMovePoint.X * Scale, element.MouseMovePoint.Y * Scale);
                            element.IsFullScreen = true;
                        }
                        else
                        {
                            element.MouseStartPoint = new Point(element.MouseStartPoint.X / Scale, element.MouseStartPoint.Y / Scale);
                            element.MouseMovePoint = new Point(element.MouseMovePoint.X / Scale, element.MouseMovePoint.Y / Scale);
                            element.IsFullScreen = false;
                        }

                        // The shape is rebuilt with DrawArrow's default head angle and length, so
                        // the arrowhead keeps its size while the shaft scales.
                        path.Data = DrawArrow(element.MouseStartPoint, element.MouseMovePoint);
                        path.Fill = element.Brush;
                    }
                    else
                    {
                        // Position comes from the InkCanvas attached properties and size from the
                        // last layout pass. An element that has not been laid out yet has an
                        // actual size of 0, which makes ratio NaN.
                        double left = (double)element.VisualObject.GetValue(InkCanvas.LeftProperty);
                        double top = (double)element.VisualObject.GetValue(InkCanvas.TopProperty);
                        double width = element.VisualObject.ActualWidth;
                        double height = element.VisualObject.ActualHeight;
                        double ratio = width / height;
                        double newWidth = 0;
                        double newHeight = 0;

                        var locationStart = new Point();
                        var locationEnd = new Point();

                        // Enlarging only touches elements not yet marked as enlarged, so a second
                        // enlarge call leaves them as they are.
                        if (isFullScreen)
                        {
                            if (!element.IsFullScreen)
                            {
                                // Height scales by Scale and width follows the ratio, so newScale
                                // ends up equal to Scale. For example, 200×100 at (40, 20) with
                                // Scale 1.5 becomes 300×150 at (60, 30).
                                if (IsWidth)
                                {
                                    newHeight = height * Scale;
                                    newWidth = newHeight * ratio;
                                    double newScale = newWidth / width;
                                    locationStart = new Point(left * newScale, top * Scale);
                                    locationEnd = new Point((left + element.VisualObject.ActualWidth) * newScale, (top + element.VisualObject.ActualHeight) * Scale);
                                }
                                else
                                {
                                    // This is the mirror of the IsWidth case: width scales by
                                    // Scale, height follows the ratio, and newScale again equals
                                    // Scale.
                                    newWidth = width * Scale;
                                    newHeight = newWidth / ratio;
                                    double newScale = newHeight / height;
                                    locationStart = new Point(left * Scale, top * newScale);
                                    locationEnd = new Point((left + element.VisualObject.ActualWidth) * Scale, (top + element.VisualObject.ActualHeight) * newScale);
                                }

                                element.VisualObject.Width = newWidth;
                                element.VisualObject.Height = newHeight;
                                // Taking the smaller coordinate of each corner pair keeps Left and
                                // Top at the element's top-left corner.
                                element.VisualObject.SetValue(TopProperty, locationStart.Y > locationEnd.Y ? locationEnd.Y : locationStart.Y);
                                element.VisualObject.SetValue(LeftProperty, locationStart.X > locationEnd.X ? locationEnd.X : locationStart.X);
                                // Text boxes also get their maximum size scaled from the current
                                // MaxHeight (IsWidth) or MaxWidth, with the other side taken from
                                // the element's ratio. The font is set to the model's base
                                // TextSize times Scale, so the font size does not compound across
                                // calls.
                                if (element.VisualObject is TextBox)
                                {
                                    var box = element.VisualObject as TextBox;
                                    if (box != null)
                                    {
                                        double newBoxHeight = 0;
                                        double newBoxWidth = 0;

                                        if (IsWidth)
                                        {
                                            newBoxHeight = box.MaxHeight * Scale;
                                            newBoxWidth = ratio * newBoxHeight;
                                        }
                                        else
                                        {
                                            newBoxWidth = box.MaxWidth * Scale;
                                            newBoxHeight = newBoxWidth / ratio;
                                        }
                                        box.MaxWidth = newBoxWidth;
                                        box.MaxHeight = newBoxHeight;
                                        element.VisualObject.Width = newWidth;
                                        element.VisualObject.Height = newHeight;
                                        box.FontSize = element.TextSize * Scale;
                                    }
                                }

                                // Marks the element as enlarged so the next shrink call picks it
                                // up and the next enlarge call skips it.
                                element.IsFullScreen = true;
                            }
                        }
                        else
                        {
                            // Elements that are not enlarged are skipped with continue, so the
                            // loop moves on and the stroke rescale after it still runs.
                            if (!element.IsFullScreen)
                            {
                                continue;
                            }

                            // Dividing by Scale undoes the enlarge. For example, 300×150 at (60,
                            // 30) with Scale 1.5 returns to 200×100 at (40, 20).
                            if (IsWidth)
                            {
                                newHeight = height / Scale;
                                newWidth = newHeight * ratio;
                                double newScale = newWidth / width;
                                locationStart = new Point(left * newScale, top / Scale);
                                locationEnd = new Point((left + element.VisualObject.ActualWidth) * newScale, (top + element.VisualObject.ActualHeight) / Scale);
                            }
                            else
                            {
                                newWidth = width / Scale;
                                newHeight = newWidth / ratio;
                                double newScale = newHeight / height;
                                locationStart = new Point(left / Scale, top * newScale);
                                locationEnd = new Point((left + element.VisualObject.ActualWidth) / Scale, (top + element.VisualObject.ActualHeight) * newScale);
                            }

                            // The size is taken from the distance between the scaled corners
                            // rather than from newWidth and newHeight; both give the divided size
                            // because newScale equals 1/Scale.
                            element.VisualObject.Width = Math.Abs(locationStart.X - locationEnd.X);
                            element.VisualObject.Height = Math.Abs(locationStart.Y - locationEnd.Y);
                            element.VisualObject.SetValue(TopProperty, locationStart.Y > locationEnd.Y ? locationEnd.Y : locationStart.Y);
                            element.VisualObject.SetValue(LeftProperty, locationStart.X > locationEnd.X ? locationEnd.X : locationStart.X);
                            if (element.VisualObject is TextBox)
                            {
                                var box = element.VisualObject as TextBox;
                                if (box != null)
                                {
                                    // Shrinking sets fixed minimums of 100 wide and 20 high on the
                                    // box, and these stay in force for later layouts.
                                    box.MinHeight = 20;
                                    box.MinWidth = 100;

                                    double newBoxHeight = 0;
                                    double newBoxWidth = 0;


                                    // The shrink uses the box's own rendered aspect ratio, whereas
                                    // the enlarge path uses the element's ratio.
                                    double boxWidtoHeight = box.ActualWidth / box.ActualHeight;
                                    if (IsWidth)
                                    {
                                        newBoxHeight = box.ActualHeight / Scale;
                                        newBoxWidth = newBoxHeight * boxWidtoHeight;
                                    }
                                    else
                                    {
                                        newBoxWidth = box.ActualWidth / Scale;
                                        newBoxHeight = newBoxWidth / boxWidtoHeight;
                                    }
                                    box.MaxWidth = newBoxWidth;
                                    box.MaxHeight = newBoxHeight;
                                    // The font returns to the unscaled TextSize stored in the
                                    // model.
                                    box.FontSize = element.TextSize;

                                    // Line breaks are removed before measuring, so the width is
                                    // that of the text as one run. The box is then sized to that
                                    // width plus 10, and to the measured height times LineCount
                                    // plus 10.
                                    var tt = new FormattedText(box.Text.Replace("\r\n", ""),
                                             System.Globalization.CultureInfo.CurrentCulture,
                                             System.Windows.FlowDirection.LeftToRight,
                                             new Typeface(box.FontFamily, box.FontStyle, box.FontWeight, box.FontStretch),
                                             box.FontSize,
                                             box.Foreground);
                                    box.Width = tt.WidthIncludingTrailingWhitespace + 10;
                                    box.Height = tt.Height * box.LineCount + 10;

                                }

                            }
                            element.IsFullScreen = false;
                        }
                    }


                }
            }

            // Strokes have no per-mode flag, so every call rescales them again, whatever their
            // current size.
            if (Strokes.Count > 0)
            {
                Select(Strokes);
                Rect rect = GetSelectionBounds();
                double x = rect.Location.X;
                double y = rect.Location.Y;
                double width = rect.Width;
                double height = rect.Height;
                double ratio = width / height;
                double newWidth = 0;
                double newHeight = 0;
                Rect result = new Rect();
                var inkLocation = new Point(0, 0);
                // The bounding box size and origin are both scaled on the IsWidth rule. For
                // example, bounds at (100, 50) of size 40×20 with Scale 2, enlarging, map to (200,
                // 100) of size 80×40.
                if (isFullScreen)
                {
                    if (IsWidth)
                    {
                        newHeight = height * Scale;
                        newWidth = newHeight * ratio;
                        double newScale = newWidth / width;
                        inkLocation = new Point(x * newScale, y * Scale);
                    }
                    else
                    {
                        newWidth = width * Scale;
                        newHeight = newWidth / ratio;
                        double newScale = newHeight / height;
                        inkLocation = new Point(x * Scale, y * newScale);
                    }
                }
                else
                {
                    if (IsWidth)
                    {
                        newHeight = height / Scale;
                        newWidth = newHeight * ratio;
                        double newScale = newWidth / width;
                        inkLocation = new Point(x * newScale, y / Scale);
                    }
                    else
                    {
                        newWidth = width / Scale;
                        newHeight = newWidth / ratio;
                        double newScale = newHeight / height;
                        inkLocation = new Point(x / Scale, y * newScale);
                    }

                }
                result.Location = inkLocation;
                result.Width = newWidth;
                result.Height = newHeight;


                MoveSelection(rect, result);
            }


        }

        /// <summary>
        /// 同纸屏同步时更新遮罩层的纵横比
        /// </summary>
        private void UpdateRect()
        {
            // Resizes the mask in place, without moving it: the IsWidth axis is multiplied by
            // Scale (IsFullScreen true) or divided by it, and the other axis follows the aspect
            // ratio. For example, 800×450 with Scale 1.5 and IsWidth false becomes 1200×675. If
            // Width or Height was never set, they are NaN and the result stays NaN.
            double width = maskRectFill.Width;
            double height = maskRectFill.Height;
            double ratio = width / height;
            double newWidth = 0;
            double newHeight = 0;

            if (IsFullScreen)
            {
                if (IsWidth)
                {
                    newHeight = height * Scale;
                    newWidth = newHeight * ratio;
                }
                else
                {
                    newWidth = width * Scale;
                    newHeight = newWidth / ratio;
                }
            }
            else
            {
                if (IsWidth)
                {
                    newHeight = height / Scale;
                    newWidth = newHeight * ratio;
                }
                else
                {
                    newWidth = width / Scale;
                    newHeight = newWidth / ratio;
                }
            }
            maskRectFill.Width = newWidth;
            maskRectFill.Height = newHeight;
        }

        #region 绘制箭头

        /// <summary>
        /// 绘制箭头
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <param name="arrowAngle"></param>
        /// <param name="arrowLength"></param>
        /// <returns></returns>
        public StreamGeometry DrawArrow(Point pointStart, Point pointEnd, double arrowAngle = 0.2617993877991494, double arrowLength = 20.0)
        {

            // Builds a closed, filled polygon that runs from pointStart to an inner head point,
            // out to a barb, to the tip at pointEnd, to the other barb and its inner point, and
            // back to pointStart. arrowAngle is the barb's angle off the shaft in radians, and
            // arrowLength is the barb length. The inner points sit arrowLength / 1.5 back from the
            // tip and give the shaft its width near the head.
            var startPoint = pointStart.X;
            var startPoint2 = pointStart.Y;
            var sendPoint = pointEnd.X;
            var sendPoint2 = pointEnd.Y;
            // Atan of the slope only gives angles between -π/2 and π/2 and so loses the direction;
            // isLeft restores it by pointing the barbs back toward the start. A vertical line
            // divides by zero and gives ±Infinity, whose Atan is ±π/2, so it still works. Equal
            // points give NaN.
            double atan = Math.Atan((sendPoint2 - startPoint2) / (sendPoint - startPoint));
            double k1 = atan - arrowAngle;
            double k2 = atan + arrowAngle;
            int isLeft = 0;
            // For (0, 0)→(100, 0), atan is 0 and isLeft is -1, so the barbs land at x = 100 −
            // 20·cos(arrowAngle), one on each side of the axis.
            if (sendPoint >= startPoint)
            {
                isLeft = -1;
            }
            else
            {
                isLeft = 1;
            }
            double x = sendPoint + isLeft * arrowLength * Math.Cos(k1);
            double y = sendPoint2 + isLeft * arrowLength * Math.Sin(k1);

            double endx = sendPoint + isLeft * arrowLength / 1.5 * Math.Cos(k1);
            double endy = sendPoint2 + isLeft * arrowLength / 1.5 * Math.Sin(k1);


            double x1 = sendPoint + isLeft * arrowLength * Math.Cos(k2);
            double y1 = sendPoint2 + isLeft * arrowLength * Math.Sin(k2);

            double endx1 = sendPoint + isLeft * arrowLength / 1.5 * Math.Cos(k2);
            double endy1 = sendPoint2 + isLeft * arrowLength / 1.5 * Math.Sin(k2);

            var leftLine = new Point(x, y);
            var rightLine = new Point(x1, y1);
            var leftLine2 = new Point(endx, endy);
            var rightLine2 = new Point(endx1, endy1);

            Point[] pointList = { pointStart, leftLine2, leftLine, pointEnd, rightLine, rightLine2, pointStart };
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext geometryContext = streamGeometry.Open())
            {

                // The figure is marked filled and closed, so the Path's Fill paints the head and
                // the shaft as one shape.
                geometryContext.BeginFigure(pointStart, true, true);
                geometryContext.PolyLineTo(pointList, true, true);
            }
            return streamGeometry;
        }

        #endregion

        #region 析构函数

        /// <summary>
        /// Exceptions from disposal are caught and written to the console rather than passed to the
        /// caller.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception err)
            {
                Console.WriteLine("error:" + err.Message);
            }
        }

        /// <summary>
        /// The finalizer passes false, so it only sets the flag and leaves the UI objects alone,
        /// since they belong to the dispatcher thread.
        /// </summary>
        ~FillCanvas()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposeManageResourse)
        {
            // The _disposed flag turns repeat calls into no-ops.
            if (!_disposed)
            {
                if (disposeManageResourse)
                {
                    try
                    {
                        // maskRectFill is left null, so UpdateRect and UpdateUI cannot run after
                        // disposal.
                        maskRectFill = null;
                        UserPaintObjects.Clear();
                        // This removes the child elements but leaves the ink strokes in place.
                        Children.Clear();

                    }
                    catch (Exception err)
                    {
                        Console.WriteLine("error:" + err.Message);
                    }

                }
                _disposed = true;
            }
        }

        #endregion
    }
}
