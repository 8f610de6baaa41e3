/*
 * Manages a rectangular region cut out of a full-window mask, the ink drawn inside it, and the
 * loading and saving of the picture behind it. IniData downloads the cover image on a worker
 * thread and then, on the dispatcher, sizes the canvases and window. It also builds
 * oriRectGeometry and drawRect, and mainPath shows their difference as the darkened mask.
 * MoveSpotWindow and ScaleMask later rebuild that difference from new screen corners, then move or
 * scale the strokes through MoveSelection and MapRectToRect and reposition the toolbar and the
 * eight drag handles. Handles must first be created with AddOrUpdateDragPointControls(..., false),
 * because later updates skip null handle fields. btn_Save_Click serializes ink, captures or reuses
 * the image, and passes a FillRectDataRoot to SaveAction.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.HttpProxy;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SpotLightLib.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using UserDrawOpreateType = SELMELIO.Enums.UserDrawOpreateType;
using SELMELIO.Utilities;
using SELMELIO.Windows.View;
using ZenlaNix.SpotLight.Common;
namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// SpotLightWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class SpotLightWindowNew : FrameworkBaseWindow
    {
        /// <summary>
        /// Shifts every stroke by subtracting the offsets from the strokes' combined bounds while
        /// keeping their size. For example, bounds at (100,50) with offsets (10,5) move to (90,45).
        /// When isScale is set, the offsets are first multiplied by the X and Y factors of the
        /// matrix from VisualHelper.GetTransformToDevice.
        /// </summary>
        private void UpdateStrokesLocation(double offsetX, double offsetY,
            bool isScale = false)
        {
            // With no ink nothing is selected or moved, and the editing mode is left untouched.
            if (mainCanvas.Strokes.Count > 0)
            {
                if (isScale)
                {
                    var matrix = VisualHelper.GetTransformToDevice(this);
                    offsetX = offsetX * matrix.M11;
                    offsetY = offsetY * matrix.M22;
                }

                // Selecting all strokes makes GetSelectionBounds return one box around all of
                // them, which becomes the source rectangle for the move.
                mainCanvas.Select(mainCanvas.Strokes);
                Rect bounds = mainCanvas.GetSelectionBounds();
                double originalLeft = bounds.Location.X;
                double originalTop = bounds.Location.Y;
                double originalWidth = bounds.Width;
                double originalHeight = bounds.Height;

                Rect newRect = new Rect();
                // Positive offsets move the strokes left and up; width and height are copied
                // unchanged, so MoveSelection gets a pure translation.
                Point point = new Point(bounds.Location.X - offsetX, bounds.Location.Y - offsetY);
                newRect.Location = point;
                newRect.Width = originalWidth;
                newRect.Height = originalHeight;

                this.MoveSelection(bounds, newRect);
            }
        }

        /// <summary>
        /// Builds a scale-plus-translate matrix that maps the source rectangle onto the target. For
        /// source (0,0,100,50) and target (20,10,200,100): xScale 2, xOffset 20, yScale 2, yOffset
        /// 10, so the corner (100,50) maps to (220,110), the target's bottom-right. The argument
        /// order is target first. A source with zero width or height makes the double division
        /// yield an infinite or NaN scale.
        /// </summary>
        private static Matrix MapRectToRect(Rect target, Rect source)
        {
            var xScale = target.Width / source.Width;
            var xOffset = target.Left - xScale * source.Left;
            var yScale = target.Height / source.Height;
            var yOffset = target.Top - yScale * source.Top;

            return new Matrix(xScale, 0, 0, yScale, xOffset, yOffset);
        }

        public void MoveSelection(Rect previousRect, Rect newRect)
        {
            // The matrix is applied to the whole stroke collection, not only the selected strokes,
            // so every stroke on the canvas moves by the same mapping.
            Matrix transformMatrix = MapRectToRect(newRect, previousRect);
            if (mainCanvas.Strokes.Count > 0)
            {
                this.TransformStrokes(mainCanvas.Strokes, transformMatrix);
            }
            mainCanvas.BringIntoView(newRect);

            // After a move the canvas stops accepting ink or selection until SetModel assigns an
            // editing mode again.
            mainCanvas.EditingMode = InkCanvasEditingMode.None;
        }

        /// <summary>
        /// 变换ink集合
        /// </summary>
        /// <param name="strokes"></param>
        /// <param name="matrix"></param>
        internal void TransformStrokes(StrokeCollection strokes, Matrix matrix)
        {
            // Passing false keeps each stroke's stylus tip untransformed, so scaling changes
            // stroke paths but not pen thickness.
            strokes.Transform(matrix, false);
        }

        /// <summary>
        /// 设置需要识别的模式
        /// </summary>
        /// <param name="isPDFDrag"></param>
        /// <param name="isRectDrag"></param>
        /// <param name="cursor"></param>
        /// <param name="opreateType"></param>
        /// <param name="editingMode"></param>
        /// <param name="isClearSelect"></param>
        private void SetModel(bool isPDFDrag, bool isRectDrag,
                              Cursor cursor = null,
                              UserDrawOpreateType opreateType = UserDrawOpreateType.NULL,
                              InkCanvasEditingMode editingMode = InkCanvasEditingMode.None,
                              bool isClearSelect = true)
        {
            // Deselection runs before the show-mode check, so it still happens when the rest of
            // the mode switch is skipped.
            if (isClearSelect)
            {
                isSelected = false;
                foreach (var item in UserPaintObjects.Where(v => v.IsUserSelected))
                {
                    item.IsUserSelected = false;
                }
            }
            // In show mode the method stops here: cursor, hit testing, editing mode and
            // UserOperate keep their previous values.
            if (maskViewModel.IsShowMode)//轮播模式
            {
                return;
            }
            isRevertOpt = false;
            // If both flags are true, PDF drag wins. In this mode the canvas stops receiving mouse
            // input (IsHitTestVisible false), and listeners of UserDragPdfMove are told dragging
            // started.
            if (isPDFDrag)
            {
                UserDragPdfMove?.Invoke(true);
                isUserDragMoveRect = false;
                isUserDragPDFMoveRect = true;
                mainCanvas.Cursor = Cursors.Hand;
                // Backgrounds are swapped only in the temp model; in other models the brushes stay
                // as they were.
                if (maskViewModel.IsTempModel)
                {
                    mainCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                    rootCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                }
                mainCanvas.IsHitTestVisible = false;
            }
            else if (isRectDrag)
            {
                UserDragPdfMove?.Invoke(false);
                isUserDragPDFMoveRect = false;
                // Rectangle moving is enabled only in the temp model or when the edit model is
                // off.
                isUserDragMoveRect = maskViewModel.IsTempModel || !maskViewModel.IsEditModel;
                mainCanvas.Cursor = Cursors.SizeAll;
                if (maskViewModel.IsTempModel)
                {
                    mainCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                    rootCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                }
                mainCanvas.IsHitTestVisible = true;
            }
            else
            {
                UserDragPdfMove?.Invoke(false);
                isUserDragPDFMoveRect = false;
                isUserDragMoveRect = false;
                mainCanvas.Cursor = Cursors.Arrow;
                if (maskViewModel.IsTempModel)
                {
                    mainCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                    rootCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                }
                mainCanvas.IsHitTestVisible = true;
                // In the plain mode the cursor ends up as the one passed in, or Hand when the
                // caller passes null.
                mainCanvas.Cursor = cursor ?? Cursors.Hand;
            }
            // The editing mode is kept in userEditingMode as well as applied, and the operation
            // type is copied into tempDrawOperateType so both fields start out matching
            // UserOperate.
            userEditingMode = editingMode;
            mainCanvas.EditingMode = editingMode;
            UserOperate = opreateType;
            tempDrawOperateType = UserOperate;
        }

        /// <summary>
        /// Updates the canvas's default drawing attributes in place from the view model: width and
        /// height both take LineWidth. The color comes from SelectPenColor's string form, which
        /// ColorConverter must be able to parse or it throws.
        /// </summary>
        private void SetDrawingAttributes()
        {
            tempDa = mainCanvas.DefaultDrawingAttributes;
            tempDa.Width = maskViewModel.LineWidth;
            tempDa.Height = maskViewModel.LineWidth;
            tempDa.Color = (Color)ColorConverter.ConvertFromString(maskViewModel.SelectPenColor.ToString());
            // Removes the mohuGuid custom property so strokes drawn after this call no longer
            // carry it.
            if (tempDa.ContainsPropertyData(mohuGuid))
            {
                tempDa.RemovePropertyData(mohuGuid);
            }
            mainCanvas.DefaultDrawingAttributes = tempDa;
        }

        /// <summary>
        /// Computes the four corners and four edge midpoints of the given box. For (0,0)-(100,60)
        /// the midpoints are (50,0), (100,30), (50,60) and (0,30). Coordinates are used as given
        /// and not reordered, so if minx is greater than maxx the "left" handles land on the right.
        /// The default isUpdate=true only moves existing handles.
        /// </summary>
        private void AddOrUpdateDragPointControls(double minx, double miny, double maxx, double maxy, bool isUpdate = true)
        {
            Point start = new Point(minx, miny);
            Point topMiddle = new Point(minx + (maxx - minx) / 2, miny);
            Point end = new Point(maxx, miny);
            Point RightMiddle = new Point(maxx, miny + (maxy - miny) / 2);
            Point RightBottomCorner = new Point(maxx, maxy);
            Point BottomMiddle = new Point(minx + (maxx - minx) / 2, maxy);
            Point LeftBottomCorner = new Point(minx, maxy);
            Point LeftMiddle = new Point(minx, miny + (maxy - miny) / 2);

            // Creation adds eight new children to rootCanvas on every call with isUpdate false,
            // and the handle fields then point at the newest set.
            if (!isUpdate)
            {
                AddPC(start, PointControlPosionEnum.LeftTopCorner);
                AddPC(topMiddle, PointControlPosionEnum.TopMiddle);
                AddPC(end, PointControlPosionEnum.RightTopCorner);
                AddPC(RightMiddle, PointControlPosionEnum.RightMiddle);
                AddPC(RightBottomCorner, PointControlPosionEnum.RightBottomCorner);
                AddPC(BottomMiddle, PointControlPosionEnum.BottomMiddle);
                AddPC(LeftBottomCorner, PointControlPosionEnum.LeftBottomCorner);
                AddPC(LeftMiddle, PointControlPosionEnum.LeftMiddle);
            }
            else
            {
                UpdatePC(pointControlLeftTop, start, PointControlPosionEnum.LeftTopCorner);
                UpdatePC(pointControlTop, topMiddle, PointControlPosionEnum.TopMiddle);
                UpdatePC(pointControlRightTop, end, PointControlPosionEnum.RightTopCorner);
                UpdatePC(pointControlRight, RightMiddle, PointControlPosionEnum.RightMiddle);
                UpdatePC(pointControlBottomRight, RightBottomCorner, PointControlPosionEnum.RightBottomCorner);
                UpdatePC(pointControlBottom, BottomMiddle, PointControlPosionEnum.BottomMiddle);
                UpdatePC(pointControlBottomLeft, LeftBottomCorner, PointControlPosionEnum.LeftBottomCorner);
                UpdatePC(pointControlLeft, LeftMiddle, PointControlPosionEnum.LeftMiddle);
            }
        }

        private void AddPC(Point point, PointControlPosionEnum posionTypee)
        {
            PointControl pc = new PointControl();
            // The very high Z-index keeps the handle above the other rootCanvas children so it
            // stays clickable.
            pc.SetValue(Canvas.ZIndexProperty, 999999);//设置为最大值
            ControlDragBehavior dragBehavior = new ControlDragBehavior();
            // The drag behavior attached here is what lets the user pull the handle.
            Interaction.GetBehaviors(pc).Add(dragBehavior);
            pc.Height = 10;
            pc.Width = 10;
            pc.ControlPoint = point;
            pc.PosionType = posionTypee;
            // Offsetting by 5, half of the 10-pixel size, centres the handle on its control point.
            pc.SetValue(Canvas.LeftProperty, pc.ControlPoint.X - 5);
            pc.SetValue(Canvas.TopProperty, pc.ControlPoint.Y - 5);
            rootCanvas.Children.Add(pc);

            // Each handle is remembered in its own field by position so UpdatePC can find it
            // later; an unknown position leaves the control on the canvas without a field.
            switch (posionTypee)
            {
                case PointControlPosionEnum.LeftTopCorner:
                    pointControlLeftTop = pc;
                    break;
                case PointControlPosionEnum.TopMiddle:
                    pointControlTop = pc;
                    break;
                case PointControlPosionEnum.RightTopCorner:
                    pointControlRightTop = pc;
                    break;
                case PointControlPosionEnum.RightMiddle:
                    pointControlRight = pc;
                    break;
                case PointControlPosionEnum.RightBottomCorner:
                    pointControlBottomRight = pc;
                    break;
                case PointControlPosionEnum.BottomMiddle:
                    pointControlBottom = pc;
                    break;
                case PointControlPosionEnum.LeftBottomCorner:
                    pointControlBottomLeft = pc;
                    break;
                case PointControlPosionEnum.LeftMiddle:
                    pointControlLeft = pc;
                    break;
                default:
                    break;
            }
        }

        private void UpdatePC(PointControl pointControl, Point point, PointControlPosionEnum posionTypee)
        {
            try
            {
                // Before handles have been created the fields are null and the update is skipped;
                // any exception while positioning is swallowed.
                if (pointControl == null) return;
                pointControl.ControlPoint = point;
                pointControl.PosionType = posionTypee;
                pointControl.SetValue(Canvas.LeftProperty, pointControl.ControlPoint.X - 5);
                pointControl.SetValue(Canvas.TopProperty, pointControl.ControlPoint.Y - 5);
            }
            catch
            { }
        }

        /// <summary>
        /// 刷新toolbar的位置
        /// </summary>
        /// <param name="point"></param>
        private void RefreshTooBarPosion(Point point)
        {
            // Places the toolbar just under the region's lower edge. If that edge plus 50 reaches
            // the work-area height, the toolbar is pinned 65 above the bottom instead. For
            // example, with a work-area height of 1040 and a lower edge at 1000, 1050 >= 1040 puts
            // the top at 975; a lower edge at 600 gives 605.
            if (Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 50 >= SystemParameters.WorkArea.Height)
            {
                toolBar.SetValue(Canvas.TopProperty, SystemParameters.WorkArea.Height - 30 - 35);
            }
            else
            {
                toolBar.SetValue(Canvas.TopProperty, Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 5);
            }

            // The toolbar's right side is aligned with the region's right edge. For example, an
            // edge at 800 with a 300-wide toolbar gives Left 500. If that would be at or left of
            // 0, it uses 30; if the edge is past the work area, it sits flush with the work area's
            // right side.
            double tempx = Math.Max(drawRectEndPoint.X, drawRectStartPoint.X);
            if (tempx - toolBar.ActualWidth <= 0)
            {
                tempx = 30;
            }
            else if (tempx >= SystemParameters.WorkArea.Width)
            {
                tempx = SystemParameters.WorkArea.Width - toolBar.ActualWidth;
            }
            else
            {
                tempx = tempx - toolBar.ActualWidth;
            }
            toolBar.SetValue(Canvas.LeftProperty, tempx);
        }

        /// <summary>
        /// Scales the strokes' bounding box, including its position, by the factors about the
        /// canvas origin. For example, bounds (100,50,200,100) with wscale 1.5 and hscale 2 become
        /// (150,100,300,200).
        /// </summary>
        private void ScaleStrokesLocation(double wscale, double hscale)
        {
            if (mainCanvas.Strokes.Count > 0)
            {
                mainCanvas.Select(mainCanvas.Strokes);
                Rect rt = mainCanvas.GetSelectionBounds();
                // Empty or zero-size bounds would give MapRectToRect a zero divisor, so the method
                // stops here.
                if (rt.IsEmpty || (rt.Width == 0.0 && rt.Height == 0.0))
                {
                    return;
                }
                double left = rt.Location.X;
                double top = rt.Location.Y;
                double right = rt.Width * wscale;
                double bottom = rt.Height * hscale;
                double distanceX = (right - rt.Width) / 2;
                double distanceY = (bottom - rt.Height) / 2;
                Rect newRect;

                newRect = new Rect();
                Point pp = new Point(left * wscale, top * hscale);
                newRect.Location = pp;
                newRect.Width = right;
                newRect.Height = bottom;

                this.MoveSelection(rt, newRect);
            }
        }

        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <param name="arrowAngle">这个箭头的角度</param>
        /// <param name="arrowLength">线条长度小于箭头长度的时候会导致箭头变形 </param>
        public StreamGeometry DrawArrow(Point pointStart, Point pointEnd, double arrowAngle = Math.PI / 12, double arrowLength = 20)
        {
            double x1 = pointStart.X;
            double y1 = pointStart.Y;
            double x2 = pointEnd.X;
            double y2 = pointEnd.Y;
            // Atan of the slope gives an angle only in (-π/2, π/2), so it loses which way the line
            // points. dir restores that by flipping the barbs back along the line toward the
            // start. A vertical line divides by zero and gives ±π/2 through an infinite slope.
            double linkArf = Math.Atan((y2 - y1) / (x2 - x1));
            double angle1 = linkArf - arrowAngle;
            double angle2 = linkArf + arrowAngle;
            var dir = (x2 >= x1) ? -1 : 1;

            // Outer barb points lie arrowLength from the tip, and inner points lie arrowLength/1.5
            // from it. For (0,0)→(100,0) with the defaults: dir is -1, p1≈(80.68,5.18),
            // p2≈(80.68,-5.18), p3≈(87.12,3.45), p4≈(87.12,-3.45).
            var a1 = x2 + dir * arrowLength * Math.Cos(angle1);
            var b1 = y2 + dir * arrowLength * Math.Sin(angle1);
            var x = x2 + dir * arrowLength / 1.5 * Math.Cos(angle1);
            var y = y2 + dir * arrowLength / 1.5 * Math.Sin(angle1);
            var a2 = x2 + dir * arrowLength * Math.Cos(angle2);
            var b2 = y2 + dir * arrowLength * Math.Sin(angle2);
            var x3 = x2 + dir * arrowLength / 1.5 * Math.Cos(angle2);
            var y3 = y2 + dir * arrowLength / 1.5 * Math.Sin(angle2);

            Point p1 = new Point(a1, b1);
            Point p2 = new Point(a2, b2);
            Point p3 = new Point(x, y);
            Point p4 = new Point(x3, y3);
            // The closed outline runs start → inner barb → outer barb → tip → outer barb → inner
            // barb → start. This makes a thin tapering shaft joined to the head, which the fill
            // turns into a solid arrow.
            Point[] points =
            {
                pointStart,//第一个点对搭建箭头线至关重要
                p3,
                p1,
                pointEnd,
                p2,
                p4,
                pointStart
            };
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(pointStart, true, true);
                ctx.PolyLineTo(points, true, true);
            }

            Rect rect = geometry.GetRenderBounds(new Pen(new SolidColorBrush(Colors.Green), 5), 10, ToleranceType.Relative);

            return geometry;
        }

        /// <summary>
        /// 纳米笔，以及激光笔
        /// </summary>
        /// <param name="startPt"></param>
        /// <param name="endPt"></param>
        /// <param name="isSpotLine"></param>
        public StreamGeometry DrawLine(Point startPt, Point endPt, bool isSpotLine = false)
        {
            // Builds a single open segment. A line encloses no area, so the fill flag has no
            // visible effect and only the pen used to render the geometry shows it.
            StreamGeometry streamGeometry = new StreamGeometry();
            streamGeometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext streamContext = streamGeometry.Open())
            {
                streamContext.BeginFigure(startPt, true, false);
                streamContext.LineTo(endPt, true, true);
            }

            return streamGeometry;
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void MoveSpotWindow(Point start, Point end, Action<SpotLightWindowNew, bool> ReSizeAction)
        {
            // Until the region has been drawn, move requests are ignored.
            if (!isDrawRectCompleted) return;
            // The work is queued at Render priority, so it runs after this method returns. start
            // and end are screen coordinates and are converted into rootCanvas coordinates.
            mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point startTmp = rootCanvas.PointFromScreen(start);
                Point endTmp = rootCanvas.PointFromScreen(end);
                drawRectStartPoint = startTmp;
                drawRectEndPoint = endTmp;
                // Rect normalizes the two corners, so the hole is valid whichever way they are
                // ordered. The canvas position below, however, uses the start point directly.
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                // Excluding the region from the full mask geometry leaves a hole, so only the area
                // outside the region is painted by mainPath.
                mainPath.Data = Geometry.Combine(oriRectGeometry,
                                       drawRect,
                                       GeometryCombineMode.Exclude,
                                                 null);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = Math.Abs(drawRectEndPoint.X - drawRectStartPoint.X);
                mainCanvas.Height = Math.Abs(drawRectEndPoint.Y - drawRectStartPoint.Y);
                // Only existing handles are moved here; none are created.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);

                // In show mode the mask is darkened, and the canvas becomes transparent and stops
                // taking mouse input, so the region cannot be drawn on.
                if (maskViewModel.IsShowMode)
                {
                    mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;//灰色主色调
                    mainCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;//挖透明
                    rootCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;//挖透明
                    mainCanvas.IsHitTestVisible = false;
                }
                // The callback receives this window and the show-mode flag, and runs only after
                // the region, toolbar and handles have been updated.
                mainCanvas.Dispatcher.Invoke(new Action(() =>
                {
                    ReSizeAction?.Invoke(this, maskViewModel.IsShowMode);

                }), DispatcherPriority.Render);
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// 缩放遮罩，因为幻灯片
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="startNew"></param>
        /// <param name="endNew"></param>
        /// <param name="ReSizeAction"></param>
        public void ScaleMask(double scale, Point startNew, Point endNew, Action ReSizeAction)
        {
            // Width and height ratios are taken against the previous region before its corners are
            // overwritten, so this order must stay. For example, an old size of 400×300 and a new
            // size of 600×450 give 1.5 for both. An old width or height of zero gives an infinite
            // or NaN ratio.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point startTmp = rootCanvas.PointFromScreen(startNew);
                Point endTmp = rootCanvas.PointFromScreen(endNew);
                var oldWidth = Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X);
                var oldHeight = Math.Abs(drawRectStartPoint.Y - drawRectEndPoint.Y);
                var newWidth = Math.Abs(startTmp.X - endTmp.X);
                var newHeight = Math.Abs(startTmp.Y - endTmp.Y);
                var wScale = newWidth / oldWidth;
                var hScale = newHeight / oldHeight;
                drawRectStartPoint = startTmp;
                drawRectEndPoint = endTmp;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry,
                                            drawRect,
                                            GeometryCombineMode.Exclude,
                                                      null);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                // Strokes are scaled after the canvas has been resized, using the ratios between
                // the old and new region.
                ScaleStrokesLocation(wScale, hScale);
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
            }), DispatcherPriority.Render);
        }
        
        public static void DEBUGOutput(string info)
        {
        }

        /// <summary>
        /// 填充遮罩区域
        /// </summary>
        /// <param name="fillRectData"></param>
        /// <param name="isShowModel"></param>
        /// <param name="loadCompleted"></param>
        /// <param name="saveDir"></param>
        public void IniData(FillRectDataRoot fillRectData, bool isShowModel = false, Action loadCompleted = null, string saveDir = "")
        {
            // isIniCompleted stays false until the dispatcher step below finishes layout, so other
            // code can tell a load is still in progress.
            imageWTemp = fillRectData.ImageRealWidth;
            imageHTemp = fillRectData.ImageRealHeight;
            isIniCompleted = false;
            courseId = fillRectData.CourseId;
            isLongShoot = fillRectData.IsLongShootImage;
            isEmbedResource = fillRectData.IsEmbedResource;
            double width96 = 0.0, height96 = 0.0;
            Md5Helper md5Helper = new Md5Helper();
            var md5Value = md5Helper.GetStringMd5Value(fillRectData.CoverImage);
            // The local copy is named from the course id plus the cover image's extension inside
            // saveDir; an empty saveDir leaves a bare file name.
            string tempFile = Path.Combine(saveDir, courseId + Path.GetExtension(fillRectData.CoverImage));
            DEBUGOutput("进来了");
            DateTime dateTime = DateTime.Now;
            // The worker returns an empty string on success and a "downloadfialed|..." message on
            // failure; the continuation reads it through t.Result.
            Task.Factory.StartNew(() =>
            {
                string message = string.Empty;
                var coverImageHostAddress = fillRectData.CoverImage;

                // FileMode.Create creates or truncates the file before downloading, so the file
                // exists even when the download then fails.
                using (FileStream fs = new FileStream(tempFile, FileMode.Create))
                {
                    try
                    {
                        // A CoverImage that cannot be fetched or decoded ends in the catch branch
                        // with message set.
                        HttpProxyManager httpGetStream = new HttpProxyManager();
                        MemoryStream ms = httpGetStream.GetHttpStream(coverImageHostAddress) as MemoryStream;
                        System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(ms);
                        // width96 and height96 are set only after the bitmap decodes, so they stay
                        // 0 if the download or decode fails.
                        width96 = bmp.Width;
                        height96 = bmp.Height;
                        System.Drawing.Bitmap newBitmap=null;
                        if (!fillRectData.IsLongShootImage)
                        {
                            newBitmap = new System.Drawing.Bitmap((int)(width96), (int)(height96));
                        }
                        else
                        {
                            newBitmap = new System.Drawing.Bitmap((int)(width96), (int)(height96));
                        }
                        // The source is set to 96 DPI before drawing, because DrawImage(Image,
                        // Point) sizes the image by its resolution.
                        bmp.SetResolution(96, 96);
                        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(newBitmap);
                        // Clearing to white before drawing flattens any transparency onto white in
                        // the saved PNG.
                        graphics.Clear(System.Drawing.Color.White);
                        graphics.DrawImage(bmp, new System.Drawing.Point(0, 0));
                        bmp.Dispose();
                        ms.Dispose();
                        VisualHelper.SaveAsPng(newBitmap, fs);
                        newBitmap.Dispose();
                        newBitmap = null;
                    }
                    catch(Exception ex)
                    {
                        if (!string.IsNullOrEmpty(coverImageHostAddress))
                            message = "downloadfialed|" + coverImageHostAddress + "|" + tempFile;
                        else
                        {
                            message = "downloadfialed|" + tempFile;
                        }
                    }
                }
                return message;
            }).ContinueWith(t =>
            {
                // Layout must run on the UI thread, so the result is marshalled back through the
                // dispatcher.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        DEBUGOutput("进来了2");
                        // A file that cannot be found is replaced by the original CoverImage path,
                        // which is then loaded directly.
                        if (!File.Exists(tempFile)) tempFile = fillRectData.CoverImage;
                        BitmapImage coverImageFile = BitmapHelper.LoadImage(tempFile);//先加载临时的文件
                        // A failed download or decode leaves the sizes at 0 and returns here
                        // without logging. The logging branch below is reached only when decoding
                        // worked but the image still cannot be loaded.
                        if (width96 == 0.0f || height96 == 0.0f) return;
                        if (coverImageFile == null && !string.IsNullOrEmpty(t.Result))
                        {
                            var errMessage = t.Result;
                            LogWrapper.Error("填充遮罩区域发生错误:" + errMessage);
                            try
                            {
                                if (File.Exists(tempFile)) File.Delete(tempFile);
                            }
                            catch { }
                            return;
                        }
                        mainCanvas.Background = new ImageBrush(coverImageFile);
                        mainCanvas.SnapsToDevicePixels = true;
                        mainCanvas.UseLayoutRounding = true;
                        RenderOptions.SetBitmapScalingMode(mainCanvas, BitmapScalingMode.NearestNeighbor);
                        double width92 = imageWTemp;
                        double height92 = imageHTemp;
                        double width92_1 = coverImageFile.Width;
                        // The display size is the loaded image's width divided by the recorded
                        // real width, times the decoded pixel width. For example, 1000 / 800 ×
                        // 1000 gives 1250. A recorded real width of 0 yields infinity.
                        double width96_1 = width92_1 / width92 * width96;
                        double height92_1 = coverImageFile.Height;
                        double height96_1 = height92_1 / height92 * height96;
                        // For ordinary images the canvases take the image size and the window is
                        // clamped to the work area.
                        if (!fillRectData.IsLongShootImage)
                        {
                            rootCanvas.Width = width96_1;
                            rootCanvas.Height = height96_1;
                            mainWindow.Width = Math.Min(rootCanvas.Width, SystemParameters.WorkArea.Width);
                            mainWindow.Height = Math.Min(rootCanvas.Height, SystemParameters.WorkArea.Height);
                            mainCanvas.Width = width96_1;
                            mainCanvas.Height = height96_1;
                            mainRect = new Rect(attachOffsetX, attachOffsetX, mainWindow.Width, mainWindow.Height);
                            // Excluding a rectangle from itself gives an empty geometry, so no
                            // mask is shown until a region is set below.
                            mainPath.Data = Geometry.Combine(new RectangleGeometry(mainRect), new RectangleGeometry(mainRect), GeometryCombineMode.Exclude, null);
                            mainCanvas.SetValue(Canvas.TopProperty, -attachOffsetX);
                            mainCanvas.SetValue(Canvas.LeftProperty, -attachOffsetX);
                            var size = VisualHelper.GetAbsoluteWindowSizeFromWindow(rootCanvas);
                            width92_1 = size.Width;
                        }
                        // Both dimensions of rootCanvas are clamped to the work area before the
                        // centring offsets are computed.
                        rootCanvas.Width = Math.Min(SystemParameters.WorkArea.Width, rootCanvas.Width);
                        rootCanvas.Height = Math.Min(SystemParameters.WorkArea.Height, rootCanvas.Height);

                        // These differences between canvas and window are halved below to centre
                        // the region.
                        double widthTemp = rootCanvas.Width - mainWindow.Width;
                        double heightTemp = rootCanvas.Height - mainWindow.Height;
                        ImageRealSize = new Size(width92_1, height92_1);
                        // dpiW and dpiH record how much the display size differs from the image's
                        // own size on each axis.
                        dpiW = width96_1 / width92_1;
                        dpiH = height96_1 / height92_1;
                       // For long images the window keeps its own width and fills the work-area
                       // height. mainCanvas is then given the window's size, so both attach
                       // offsets come out as 0.
                       if (isLongShoot)
                        {
                            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            mainWindow.Width = this.Width;
                            mainWindow.Height = SystemParameters.WorkArea.Height;
                            rootCanvas.Width = mainWindow.Width;
                            rootCanvas.Height = mainWindow.Height;
                            mainRect.Width = mainWindow.Width;
                            mainRect.Height = mainWindow.Height;
                            mainPath.Data = Geometry.Combine(new RectangleGeometry(mainRect),
                                                    new RectangleGeometry(mainRect),
                                                    GeometryCombineMode.Exclude,
                                                              null);

                            mainCanvas.Width = mainWindow.Width;
                            mainCanvas.Height = SystemParameters.WorkArea.Height;
                            attachOffsetX = (mainCanvas.Width - mainWindow.Width) / 2;
                            mainCanvas.SetValue(Canvas.LeftProperty, -attachOffsetX);
                            attachOffsetY = (mainCanvas.Height - mainWindow.Height) / 2;
                            mainCanvas.SetValue(Canvas.TopProperty, -attachOffsetY);
                        }
                        else
                        {
                            this.WindowStartupLocation = WindowStartupLocation.Manual;
                            // svgScale maps image coordinates to canvas coordinates. For example,
                            // a 1280-wide canvas over a 1600-wide image gives 0.8. It is set
                            // before DrawSvgToCanvas, which uses it.
                            svgScale = rootCanvas.Width / ImageRealSize.Width;
                            DrawSvgToCanvas();
                        }
                        if (!isShowModel)
                        {
                            // The region starts centred and covering the canvas. oriRectGeometry
                            // becomes the bounding box of mainRect, and the mask is that box minus
                            // the region.
                            drawRect.Rect = new Rect(widthTemp / 2 + mainCanvas.Margin.Left, heightTemp / 2 + mainCanvas.Margin.Top, mainCanvas.Width, mainCanvas.Height);
                            oriRectGeometry = new RectangleGeometry(Geometry.Combine(new RectangleGeometry(mainRect),
                                                   new RectangleGeometry(mainRect),
                                                   GeometryCombineMode.Union,
                                                             null).Bounds);

                            mainPath.Data = Geometry.Combine(oriRectGeometry,
                                                                    drawRect,
                                                                    GeometryCombineMode.Exclude,
                                                                              null);
                            buttonCanvas.Width = rootCanvas.ActualWidth;
                            buttonCanvas.Height = rootCanvas.ActualHeight;
                            buttonCanvas.SetValue(Canvas.LeftProperty, drawRect.Rect.X);
                            buttonCanvas.SetValue(Canvas.TopProperty, drawRect.Rect.Y);
                            RefreshTooBarPosion(buttonCanvas.PointFromScreen(DrawRectEndPoint));
                        }
                        else
                        {
                            // In show mode the corner fields are also set, because MoveSpotWindow
                            // and ScaleMask later read them.
                            drawRectStartPoint =
                            new Point(
                                        widthTemp / 2 + mainCanvas.Margin.Left,
                                        heightTemp / 2 + mainCanvas.Margin.Top
                                        );
                            drawRectEndPoint =
                            new Point(
                                        drawRectStartPoint.X + mainCanvas.Width,
                                        drawRectStartPoint.Y + mainCanvas.Height
                                        );
                            drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                            oriRectGeometry = new RectangleGeometry(Geometry.Combine(new RectangleGeometry(mainRect),
                                                   new RectangleGeometry(mainRect),
                                                   GeometryCombineMode.Union,
                                                             null).Bounds);


                            mainPath.Data = Geometry.Combine(oriRectGeometry,
                                                                    drawRect,
                                                                    GeometryCombineMode.Exclude,
                                                                              null);
                            // With the default update flag this only repositions handles that
                            // already exist; without them nothing is drawn.
                            AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
                            buttonCanvas.Width = rootCanvas.ActualWidth;
                            buttonCanvas.Height = rootCanvas.ActualHeight;
                            buttonCanvas.SetValue(Canvas.LeftProperty, drawRect.Rect.X);
                            buttonCanvas.SetValue(Canvas.TopProperty, drawRect.Rect.Y);
                            RefreshTooBarPosion(buttonCanvas.PointFromScreen(DrawRectEndPoint));
                            // Restores the saved objects from the loaded data on top of the
                            // region.
                            ShowUserPaintObject(fillRectData);
                        }
                        // The elapsed time runs from the start of IniData to the end of layout.
                        TimeSpan ts = DateTime.Now - dateTime;
                        isIniCompleted = true;
                        ReciveMsgEventArgs msgEventArgs = new ReciveMsgEventArgs();
                        // The "isnotshowsaveprocess" message is sent before loadCompleted runs.
                        msgEventArgs.RcvedMsg.Add("isnotshowsaveprocess");
                        SendAction?.Invoke(this, msgEventArgs);
                        loadCompleted?.Invoke();
                        WriteLogInfo(new Action(() =>
                        {
                            // The timing file is deleted first, so it only ever holds the latest
                            // load's time.
                            if (File.Exists(Path.Combine(env.AgentInfo.TmpPath, "simpleMessage.txt")))
                            {
                                File.Delete(Path.Combine(env.AgentInfo.TmpPath, "simpleMessage.txt"));
                            }
                            File.AppendAllText(Path.Combine(env.AgentInfo.TmpPath, "simpleMessage.txt"),
                                           "图片遮罩总耗时:" + ts.TotalMilliseconds.ToString(CultureInfo.InvariantCulture));
                        }));
                    }
                    catch (Exception ex)
                    {
                        // Any layout failure is logged with its message only, and completion
                        // callbacks are then skipped.
                        LogWrapper.Error(ex.Message);
                    }
                }), DispatcherPriority.Render);
            });
        }

        #region IDIsposable Members

        /// <summary>
        /// Guards Dispose(bool) so that clearing runs at most once.
        /// </summary>
        private bool _disposed = false;

        public void Dispose()
        {
            try
            {
                // Errors while disposing are written to the console and not rethrown.
                Dispose(true);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message);
            }
        }

        ~SpotLightWindowNew()
        {
            // The finalizer passes false, so UserPaintObjects is not touched during finalization.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposeManageResourse)
        {
            if (!this._disposed)
            {
                if (disposeManageResourse)
                {
                    try
                    {
                        UserPaintObjects.Clear();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("error:" + ex.Message);
                    }
                }
                _disposed = true;
            }
        }

        #endregion

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar and handles are hidden first so they are not captured in the region
            // snapshot.
            toolBar.Visibility = Visibility.Hidden;
            ShowOrHidePointControl(Visibility.Collapsed);
            FillRectDataRoot fillrectDataRoot = new FillRectDataRoot();
            fillrectDataRoot.IsLongShootImage = this.isLongShoot;
            fillrectDataRoot.IsEmbedResource = this.isEmbedResource;
            // The device transform is read on the UI thread now and used later inside the queued
            // callback.
            var matrix=VisualHelper.GetTransformFromDevice(rootCanvas);
            //保存幻灯片模式,除了遮罩区域之外的手势，文本，图片等
            foreach (var item in UserPaintObjects)
            {
                // Removed objects are skipped; the rest are deselected and hidden, with their
                // order markers collapsed, so the captured image shows only the background.
                if (item.IsRemoved) continue;//剔除已经删除了的标记，后续可能还会用到
                item.IsUserSelected = false;
                if (item != null)//保存图片前，隐藏当前控件
                {
                    item.Visibility = Visibility.Hidden;
                }
                item.OrderVisibility = System.Windows.Visibility.Collapsed;
            }
            if (mainCanvas.Strokes.Count > 0)//保存遮罩区域的标记
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // StrokeCollection.Save writes the ink in Ink Serialized Format, which is
                    // stored as a Base64 string.
                    mainCanvas.Strokes.Save(ms);
                    ms.Position = 0;
                    byte[] bytesData = new byte[ms.Length];
                    ms.Read(bytesData, 0, (int)ms.Length);
                    fillrectDataRoot.Strokes = Convert.ToBase64String(bytesData);
                }
            }
            // The ink is cleared only after it has been serialized, so the snapshot contains no
            // strokes.
            mainCanvas.Strokes.Clear();//清空看图片是否生成了
            this.UpdateLayout();
            mainCanvas.InvalidateVisual();
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);//防止UI来不及渲染出来
                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (string.IsNullOrEmpty(imageFilePath))
                    {
                        // When no image file was loaded, the region is captured from the screen
                        // and saved as a temporary JPEG. Scale is bitmap pixels per region unit;
                        // for example, 1500 pixels over a 1000-wide region gives 1.5.
                        System.Drawing.Bitmap bmp = CopyBitmapFromScreenSnapshot(drawRect.Rect);
                        fillrectDataRoot.ImageRealHeight = bmp.Height;
                        fillrectDataRoot.ImageRealWidth = bmp.Width;
                        var scale = bmp.Width / drawRect.Rect.Width;
                        fillrectDataRoot.Scale = scale;
                        string localpic = Path.GetTempFileName();
                        localpic = Path.ChangeExtension(localpic, ".jpg");
                        bmp.Save(localpic, System.Drawing.Imaging.ImageFormat.Jpeg);
                        bmp.Dispose();
                        bmp = null;
                        fillrectDataRoot.CoverImage = localpic;
                    }
                    else
                    {
                        // Otherwise the loaded image path and the real sizes recorded by IniData
                        // are reused.
                        fillrectDataRoot.CoverImage = imageFilePath;
                        fillrectDataRoot.ImageRealHeight = imageHTemp;
                        fillrectDataRoot.ImageRealWidth = imageWTemp;
                    }
                    //保存并不影响界面显示
                    //遍历当前ctl面板中的信息集合，记录图片+文本，涂鸦信息
                    if (!String.IsNullOrEmpty(backgroundColor))
                    {
                        fillrectDataRoot.BackgroundColor = backgroundColor;
                    }
                    //保存遮罩坐标使用
                    fillrectDataRoot.LeftPointX = DrawRectStartPoint.X;
                    fillrectDataRoot.LeftPointY = DrawRectStartPoint.Y;
                    fillrectDataRoot.RightPointX = DrawRectEndPoint.X;
                    fillrectDataRoot.RightPointY = DrawRectEndPoint.Y;

                    // The drawings are recorded using the device matrix and the region captured
                    // earlier.
                    FillRectDataHelper.AddDrawings(fillrectDataRoot, UserPaintObjects, mainCanvas, matrix, drawRect);
                    // The data is handed to the listener before the window closes.
                    SaveAction?.Invoke(fillrectDataRoot);
                    //关闭窗口并且执行保存功能
                    btn_Close_Click(sender, e);
                }), DispatcherPriority.Render);
            });
        }
    }
}
