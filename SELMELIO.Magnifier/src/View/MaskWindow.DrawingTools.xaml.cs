/*
 * Handles the drawing tools of a WPF mask window: changing the order of painted objects, switching
 * between eraser, mask and drag modes, keeping ink in step with a selection rectangle that moves
 * or resizes, and building arrow and line geometry. SetModel is the single switch for tool state.
 * It sets the canvas editing mode, cursor, hit testing and backgrounds, and records the chosen
 * operation in UserOperate and tempDrawOperateType. MoveSpotWindow and ScaleMask take screen
 * points and rebuild drawRect and the darkened mainPath. They then resize mainCanvas, reposition
 * the toolbar and move the eight resize handles. Those handles are the pointControl fields;
 * AddOrUpdateDragPointControls must create them with isUpdate false before updates or
 * ShowOrHidePointControl have any effect.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

using SELMELIO.Enums;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Windows.View;
using System.Windows.Interactivity;

namespace SELMELIO.Magnifier.SpotLight.View
{
    public partial class MaskWindow : FrameworkBaseWindow
    {
        /// <summary>
        /// Swaps the display order of the first selected visible object with the visible,
        /// non-removed object whose Order is exactly one higher. A copy of the selected object is
        /// added as the history entry. For example, with the selection at Order 2 and the neighbour
        /// at Order 3, the copy ends at 3 and the neighbour at 2, while selectObj keeps 2.
        /// </summary>
        private void btn_orderBack_Click(object sender, RoutedEventArgs e)
        {
            VisualObjectModel selectObj = null;
            foreach (UIElement element in mainCanvas.GetSelectedElements())
            {

                var tpel = element as FrameworkElement;
                if (tpel != null)
                {
                    // Selection is matched by element Name, so when names repeat, the earliest
                    // object in UserPaintObjects wins.
                    var model = UserPaintObjects.Where(m => m.IsShowRect && m.VisualObject != null && m.VisualObject.Name == tpel.Name && m.IsVisivile).FirstOrDefault();
                    if (model != null)
                    {
                        selectObj = model;
                        break;
                    }
                }
            }
            ;
            if (selectObj == null)
                return;
            // Only an exact Order + 1 neighbour counts, so with orders 2 and 4 and no 3 the click
            // does nothing.
            var can = UserPaintObjects.Where(v => v.Order == selectObj.Order + 1 && !v.IsRemoved && v.IsVisivile).FirstOrDefault();
            if (can == null)
                return;

            // The copy records which object it swapped with (TargetId) and the direction
            // (IsBackOrder), so the history operation can be identified later.
            var newModel = selectObj.CopyModel();
            newModel.Brush = selectObj.Brush;
            newModel.UserOperate = UserDrawOpreateType.OrderOptChanged;

            newModel.TargetId = can.ID;
            newModel.IsBackOrder = true;
            newModel.Order = selectObj.Order;
            newModel.UserHistoryOperate = UserHistoryOperateEnum.ShowOrderChange;
            UserPaintObjects.Add(newModel);

            // ord holds the selected order before the neighbour is overwritten; the ShowOrder
            // labels are updated so the numbers on screen match the new values.
            int ord = selectObj.Order;
            newModel.Order = can.Order;
            newModel.ShowOrder.Text = string.Format("{0}", newModel.Order);
            can.Order = ord;
            can.ShowOrder.Text = string.Format("{0}", can.Order);

        }
        /// <summary>
        /// Switches to point erasing. SetModel first clears the selection and sets
        /// mainCanvas.Cursor to Arrow, so the bitmap cursor must be assigned after it or it would
        /// be replaced.
        /// </summary>
        private void btn_Rubber_Click(object sender, RoutedEventArgs e)
        {
            mainCanvas.Select(null, null);
            maskViewModel.IsRubberChecked = true;
            if (maskViewModel.IsRubberChecked)
            {

                SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.EraserMask, InkCanvasEditingMode.EraseByPoint, true);
            }
            // ForceCursor keeps this cursor in place of the cursor the InkCanvas would show for
            // the current editing mode, and UpdateCursor applies it without waiting for the mouse
            // to move.
            this.mainCanvas.ForceCursor = true;
            this.mainCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSourceToBitmap(new Uri(AppDomain.CurrentDomain.BaseDirectory+"/Resources/Images/eraser.png", UriKind.RelativeOrAbsolute)));
            Mouse.UpdateCursor();
            // EraseByPoint removes only the ink under this 25 by 25 rectangle, splitting strokes
            // instead of deleting them whole.
            RectangleStylusShape oval = new RectangleStylusShape(25, 25);
            this.mainCanvas.EraserShape = oval;
        }

        private void inkCanvas_StrokeErasing(object sender, InkCanvasStrokeErasingEventArgs e)
        {
        }

        private void inkCanvas_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
        }


        /// <summary>
        /// isClearBg is set before SetModel; the ViolateMask operation is chosen with editing mode
        /// None, so the InkCanvas itself collects no ink in this mode.
        /// </summary>
        private void btn_MoHu2_Click(object sender, RoutedEventArgs e)
        {
            isClearBg = true;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.ViolateMask);
        }


        /// <summary>
        /// Hides the handles by opacity, not Visibility, so they stay in the layout and remain
        /// hit-testable. Any value other than Visible, including Collapsed, gives 0. Nothing
        /// happens until all eight handles exist.
        /// </summary>
        internal void ShowOrHidePointControl(Visibility visibility = Visibility.Visible)
        {
            if (pointControlLeftTop == null || pointControlTop == null || pointControlRightTop == null || pointControlRight == null ||
                pointControlBottomRight == null || pointControlBottom == null || pointControlBottomLeft == null || pointControlLeft == null)
                return;
            double visibilityOpacity = visibility == Visibility.Visible ? 1 : 0;
            pointControlLeftTop.Opacity = pointControlTop.Opacity = pointControlRightTop.Opacity = pointControlRight.Opacity = pointControlBottomRight.Opacity = pointControlBottom.Opacity = pointControlBottomLeft.Opacity = pointControlLeft.Opacity = visibilityOpacity;
        }

        #region 操作工具

        /// <summary>
        /// Shifts all ink by minus the given offset; for example, an offset of (10, 5) moves bounds
        /// at (100, 100) to (90, 95). With isScale, the offsets are first multiplied by the
        /// diagonal of the matrix returned by VisualHelper.GetTransformToDevice.
        /// </summary>
        private void UpdateStrokesLocation(double offsetX, double offsetY, bool isScale = false)
        {
            if (mainCanvas.Strokes.Count > 0)
            {
                if (isScale)
                {
                    var transformMatrix = VisualHelper.GetTransformToDevice(this);
                    offsetX *= transformMatrix.M11;
                    offsetY *= transformMatrix.M22;
                }
                // Selecting every stroke is how the combined bounds are obtained, and it leaves
                // all strokes selected.
                mainCanvas.Select(mainCanvas.Strokes);
                var rect = mainCanvas.GetSelectionBounds();
                var corner = rect.Location;
                var w = rect.Width;
                var h = rect.Height;

                Rect newRect = new Rect();
                Point newPoint = new Point(rect.Location.X - offsetX, rect.Location.Y - offsetY);
                newRect.Location = newPoint;
                newRect.Width = w;
                newRect.Height = h;

                MoveSelection(rect, newRect);
            }
        }

        /// <summary>
        /// Builds a scale-and-translate matrix that maps source onto target, with target as the
        /// first argument. Example: source (10,10,20,20) and target (30,40,40,20) give sx 2, tx
        /// 30-2*10=10, sy 1, ty 40-10=30, so the point (10,10) maps to (30,40). The source width
        /// and height must be non-zero, or the factors become infinite or NaN.
        /// </summary>
        private static Matrix MapRectToRect(Rect target, Rect source)
        {
            double enlargement = target.Width / source.Width;
            double translateX = target.Left - (enlargement * source.Left);

            double enlargementY = target.Height / source.Height;
            double translateY = target.Top - (enlargementY * source.Top);

            return new Matrix(enlargement, 0, 0, enlargementY, translateX, translateY);
        }

        /// <summary>
        /// Applies the matrix to every stroke on the canvas, not only the selected ones. It then
        /// sets EditingMode to None, which leaves userEditingMode unchanged, so drawing resumes
        /// only when a mode is set again.
        /// </summary>
        public void MoveSelection(Rect previousRect, Rect newRect)
        {
            Matrix moveMatrix = MapRectToRect(newRect, previousRect);

            if (mainCanvas.Strokes.Count > 0)
            {
                this.TransformStrokes(mainCanvas.Strokes, moveMatrix);
            }

            mainCanvas.BringIntoView(newRect);

            mainCanvas.EditingMode = InkCanvasEditingMode.None;
        }

        internal void TransformStrokes(StrokeCollection strokes, Matrix matrix)
        {
            // applyToStylusTip false transforms the stroke points but not the tip shape, so line
            // thickness is unchanged when ink is scaled.
            strokes.Transform(matrix, false);
        }

        #endregion

        /// <summary>
        /// Central tool switch. isPDFDrag takes precedence over isRectDrag, and anything else is a
        /// normal tool using the given cursor (Hand when null). In show mode it returns after
        /// clearing the selection, leaving editing mode and cursor as they were. Every other path
        /// stores editingMode in both userEditingMode and the canvas, and copies the operation to
        /// tempDrawOperateType.
        /// </summary>
        private void SetModel(bool isPDFDrag, bool isRectDrag, Cursor cursor = null, UserDrawOpreateType opreateType = UserDrawOpreateType.None, InkCanvasEditingMode editingMode = InkCanvasEditingMode.None, bool isClearSelect = true)
        {
            if (isClearSelect)
            {
                mainCanvas.Select(null, null);
                isSelected = false;

                // Clears IsSelected on every paint object so that no model stays marked after the
                // InkCanvas selection is dropped.
                foreach (var de in UserPaintObjects.Where(v => v.IsSelected))
                {
                    de.IsSelected = false;
                }
            }

            if (maskViewModel.IsShowMode)
                return;
            isRevertOpt = false;

            if (isPDFDrag)
            {
                UserDragPdfMove?.Invoke(true);
                isUserDragMoveRect = false;
                isUserDragPDFMoveRect = true;
                mainCanvas.Cursor = Cursors.Hand;
                if (maskViewModel.IsTempModel)
                {
                    mainCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                    rootCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                }
                // With hit testing off, mouse input passes through mainCanvas, and
                // UserDragPdfMove(true) tells the listener that dragging of the underlying content
                // has started.
                mainCanvas.IsHitTestVisible = false;
                userEditingMode = editingMode;
                mainCanvas.EditingMode = editingMode;
                UserOperate = opreateType;

            }
            else if (isRectDrag)
            {
                UserDragPdfMove?.Invoke(false);
                isUserDragPDFMoveRect = false;
                // Rectangle dragging is enabled in temp mode and when neither mode is set, and
                // disabled in edit-only mode.
                if (maskViewModel.IsTempModel)
                    isUserDragMoveRect = true;
                else if (maskViewModel.IsEditModel)
                    isUserDragMoveRect = false;
                else
                    isUserDragMoveRect = true;

                mainCanvas.Cursor = Cursors.SizeAll;
                if (maskViewModel.IsTempModel)
                {
                    mainCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                    rootCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                }
                mainCanvas.IsHitTestVisible = true;
                userEditingMode = editingMode;
                mainCanvas.EditingMode = editingMode;
                UserOperate = opreateType;
            }
            else
            {
                UserDragPdfMove?.Invoke(false);
                isUserDragPDFMoveRect = false;
                isUserDragMoveRect = false;
                mainCanvas.Cursor = Cursors.Arrow;
                // Backgrounds change only in temp mode; in edit-only mode the existing backgrounds
                // are kept.
                if (maskViewModel.IsTempModel || maskViewModel.IsEditModel)
                {
                    if (maskViewModel.IsTempModel)
                        mainCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;

                    if (maskViewModel.IsTempModel)
                        rootCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                }
                mainCanvas.IsHitTestVisible = true;
                mainCanvas.Cursor = cursor == null ? Cursors.Hand : cursor;
                userEditingMode = editingMode;
                mainCanvas.EditingMode = editingMode;
                UserOperate = opreateType;
            }

            tempDrawOperateType = UserOperate;
        }

        /// <summary>
        /// Edits the object that DefaultDrawingAttributes currently holds rather than a copy,
        /// giving it a square pen of LineWidth. The colour is parsed from the string form of
        /// SelectPenColor, and ColorConverter throws if that string is not a valid colour.
        /// </summary>
        private void SetDrawingAttributes()
        {
            tempDa = this.mainCanvas.DefaultDrawingAttributes;
            tempDa.Width = this.maskViewModel.LineWidth;
            tempDa.Height = this.maskViewModel.LineWidth;
            tempDa.Color = (System.Windows.Media.Color)ColorConverter.ConvertFromString(this.maskViewModel.SelectPenColor.ToString());

            // Removing the mohuGuid property stops new strokes from being tagged like strokes
            // drawn with SetMohuDrawingAttributes.
            if (tempDa.ContainsPropertyData(mohuGuid))
            {
                tempDa.RemovePropertyData(mohuGuid);
            }
            this.mainCanvas.DefaultDrawingAttributes = tempDa;

        }

        /// <summary>
        /// Sets a fixed 30 by 30 tip, tags the attributes with mohuGuid and takes the colour from
        /// SelectedColor rather than SelectPenColor. Strokes drawn afterwards take these
        /// attributes, tag included. Like SetDrawingAttributes, it edits the current default object
        /// in place.
        /// </summary>
        private void SetMohuDrawingAttributes()
        {
            mohuDrawingAttributes = null;
            mohuDrawingAttributes = this.mainCanvas.DefaultDrawingAttributes;
            mohuDrawingAttributes.Width = 30;
            mohuDrawingAttributes.Height = 30;
            if (!mohuDrawingAttributes.ContainsPropertyData(mohuGuid))
            {
                mohuDrawingAttributes.AddPropertyData(mohuGuid, "mohuEffect");
            }
            mohuDrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(this.maskViewModel.SelectedColor.ToString());
            this.mainCanvas.DefaultDrawingAttributes = mohuDrawingAttributes;

        }

        /// <summary>
        /// Computes the four corners and four edge midpoints of the rectangle. For example,
        /// (100,50)-(300,150) puts the top handle at (200,50), right at (300,100), bottom at
        /// (200,150) and left at (100,100). Each false call adds eight more children to rootCanvas
        /// and points the fields at the newest set, so repositioning uses the true path.
        /// </summary>
        private void AddOrUpdateDragPointControls(double minx, double miny, double maxx, double maxy, bool isUpdate = true)
        {
            Point pointLeftTop = new Point(minx, miny);
            Point pointTop = new Point(minx + (maxx - minx) / 2, miny);
            Point pointRightTop = new Point(maxx, miny);
            Point pointRight = new Point(maxx, miny + (maxy - miny) / 2);
            Point pointBottomRight = new Point(maxx, maxy);
            Point pointBottom = new Point(minx + (maxx - minx) / 2, maxy);
            Point pointBottomLeft = new Point(minx, maxy);
            Point pointLeft = new Point(minx, miny + (maxy - miny) / 2);
            if (!isUpdate)
            {
                AddPC(pointLeftTop, PointControlPosionEnum.LeftTopCorner);
                AddPC(pointTop, PointControlPosionEnum.TopMiddle);
                AddPC(pointRightTop, PointControlPosionEnum.RightTopCorner);
                AddPC(pointRight, PointControlPosionEnum.RightMiddle);
                AddPC(pointBottomRight, PointControlPosionEnum.RightBottomCorner);
                AddPC(pointBottom, PointControlPosionEnum.BottomMiddle);
                AddPC(pointBottomLeft, PointControlPosionEnum.LeftBottomCorner);
                AddPC(pointLeft, PointControlPosionEnum.LeftMiddle);
            }
            else
            {

                UpdatePC(pointControlLeftTop, pointLeftTop, PointControlPosionEnum.LeftTopCorner);
                UpdatePC(pointControlTop, pointTop, PointControlPosionEnum.TopMiddle);
                UpdatePC(pointControlRightTop, pointRightTop, PointControlPosionEnum.RightTopCorner);
                UpdatePC(pointControlRight, pointRight, PointControlPosionEnum.RightMiddle);
                UpdatePC(pointControlBottomRight, pointBottomRight, PointControlPosionEnum.RightBottomCorner);
                UpdatePC(pointControlBottom, pointBottom, PointControlPosionEnum.BottomMiddle);
                UpdatePC(pointControlBottomLeft, pointBottomLeft, PointControlPosionEnum.LeftBottomCorner);
                UpdatePC(pointControlLeft, pointLeft, PointControlPosionEnum.LeftMiddle);
            }


        }

        /// <summary>
        /// Creates a 10 by 10 handle centred on point by the 5-pixel offset. It attaches a
        /// ControlDragBehavior and places the handle in rootCanvas with a very high ZIndex so it
        /// stays above the mask and the ink. The switch stores it in the field for its position.
        /// </summary>
        private void AddPC(Point point, PointControlPosionEnum posionTypee)
        {
            PointControl pc = new PointControl();
            pc.SetValue(Canvas.ZIndexProperty, 999999);
            ControlDragBehavior controlDragBehavior = new ControlDragBehavior();
            Interaction.GetBehaviors(pc).Add(controlDragBehavior);
            pc.Height = 10;
            pc.Width = 10;

            pc.ControlPoint = point;
            pc.PosionType = posionTypee;

            pc.SetValue(Canvas.LeftProperty, pc.ControlPoint.X - 5);
            pc.SetValue(Canvas.TopProperty, pc.ControlPoint.Y - 5);
            rootCanvas.Children.Add(pc);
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

        /// <summary>
        /// Moves an existing handle to point with the same 5-pixel centring. Null handles are
        /// skipped, and any exception while updating is ignored.
        /// </summary>
        private void UpdatePC(PointControl pointControl, Point point, PointControlPosionEnum posionTypee)
        {

            try
            {
                if (pointControl == null)
                    return;
                pointControl.ControlPoint = point;
                pointControl.PosionType = posionTypee;
                pointControl.SetValue(Canvas.LeftProperty, pointControl.ControlPoint.X - 5);
                pointControl.SetValue(Canvas.TopProperty, pointControl.ControlPoint.Y - 5);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Places the toolbar just below the lower edge of the rectangle, taking the larger of the
        /// two Y values. With a work area 1040 high, an edge at 500 gives a top of 505, while an
        /// edge at 1000 (1050 &gt;= 1040) pins the toolbar at 975.
        /// </summary>
        private void RefreshTooBarPosion(Point point)
        {
            if (Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 50 >= SystemParameters.WorkArea.Height)
            {
                toolBar.SetValue(Canvas.TopProperty, SystemParameters.WorkArea.Height - 30 - 35);
            }
            else
            {
                toolBar.SetValue(Canvas.TopProperty, Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 5);
            }

            // Aligns the toolbar's right edge with the rectangle's right edge; with a 400-wide
            // toolbar, an edge at 900 gives a left of 500. If that would be at or below 0 (say an
            // edge at 300), the left is set to 30. If the edge is at or past the work area width,
            // the toolbar is aligned to the screen's right side.
            var valuex = Math.Max(drawRectEndPoint.X, drawRectStartPoint.X);

            if (valuex - toolBar.ActualWidth <= 0)
            {
                valuex = 30;
            }
            else if (valuex >= SystemParameters.WorkArea.Width)
            {


                valuex = SystemParameters.WorkArea.Width - toolBar.ActualWidth;
            }
            else
            {
                valuex = valuex - toolBar.ActualWidth;
            }
            toolBar.SetValue(Canvas.LeftProperty, valuex);
        }

        /// <summary>
        /// Scales the ink to follow a resized rectangle. Both the position and the size of the
        /// stroke bounds are multiplied, so the mapping scales about the mainCanvas origin.
        /// Example: bounds (20,10) of 40 by 30 with factors 2 and 1.5 become (40,15) of 80 by 45,
        /// and MapRectToRect then gives translations 40-2*20=0 and 15-1.5*10=0. Empty or zero-size
        /// bounds are skipped.
        /// </summary>
        private void ScaleStrokesLocation(double wscale, double hscale)
        {
            if (mainCanvas.Strokes.Count > 0)
            {

                mainCanvas.Select(mainCanvas.Strokes);
                var rect = mainCanvas.GetSelectionBounds();

                if (rect.IsEmpty || rect.Width == 0 && rect.Height == 0)
                    return;
                var corner = rect.Location;
                var x = corner.X;
                var y = corner.Y;
                var w = rect.Width;
                var h = rect.Height;

                var oldw = rect.Width;
                var oldh = rect.Height;
                var newWidth = w * wscale;
                var newHeight = h * hscale;
                var newx = (newWidth - oldw) / 2.0;
                var newy = (newHeight - oldh) / 2.0;


                System.Windows.Rect newRect = new System.Windows.Rect();
                System.Windows.Point newPoint = new Point(x * wscale, y * hscale);
                newRect.Location = newPoint;
                newRect.Width = newWidth;
                newRect.Height = newHeight;

                MoveSelection(rect, newRect);
            }
        }
        /// <summary>
        /// Returns a closed, filled arrow polygon: start, inner barb, outer barb, tip, other outer
        /// barb, other inner barb, start. The barbs sit arrowAngle (15 degrees by default) either
        /// side of the line. Outer points lie arrowLength back from the tip and inner points two
        /// thirds of that.
        /// </summary>
        public StreamGeometry DrawArrow(Point pointStart, Point pointEnd, double arrowAngle = Math.PI / 12, double arrowLength = 20)
        {
            double x1 = pointStart.X, y1 = pointStart.Y;
            double x2 = pointEnd.X, y2 = pointEnd.Y;
            // Atan of the slope only covers -90 to 90 degrees, so direction flips the barbs to
            // point back along the line when it runs leftward. A vertical line gives an infinite
            // slope and an angle of ±90 degrees.
            double lineAngle = Math.Atan((y2 - y1) / (x2 - x1));
            double angle1 = lineAngle - arrowAngle;
            double angle2 = lineAngle + arrowAngle;
            int direction = x2 >= x1 ? -1 : 1;

            // Example: from (0,0) to (100,0) the angle is 0 and direction is -1. The outer barbs
            // are at about (80.68, ±5.18) and the inner barbs at about (87.12, ±3.45).
            double outerX1 = x2 + direction * arrowLength * Math.Cos(angle1);
            double outerY1 = y2 + direction * arrowLength * Math.Sin(angle1);
            double innerX1 = x2 + direction * arrowLength / 1.5 * Math.Cos(angle1);
            double innerY1 = y2 + direction * arrowLength / 1.5 * Math.Sin(angle1);
            double outerX2 = x2 + direction * arrowLength * Math.Cos(angle2);
            double outerY2 = y2 + direction * arrowLength * Math.Sin(angle2);
            double innerX2 = x2 + direction * arrowLength / 1.5 * Math.Cos(angle2);
            double innerY2 = y2 + direction * arrowLength / 1.5 * Math.Sin(angle2);

            Point outerPoint1 = new Point(outerX1, outerY1);
            Point outerPoint2 = new Point(outerX2, outerY2);
            Point innerPoint1 = new Point(innerX1, innerY1);
            Point innerPoint2 = new Point(innerX2, innerY2);
            Point[] pts = new Point[] { pointStart, innerPoint1, outerPoint1, pointEnd, outerPoint2, innerPoint2, pointStart };

            StreamGeometry _geometry = new StreamGeometry();

            using (StreamGeometryContext geometryContext = _geometry.Open())
            {
                geometryContext.BeginFigure(pointStart, true, true);
                geometryContext.PolyLineTo(pts, true, true);
            }
            // These render bounds, measured with a 5-wide pen, are only written to the console and
            // do not affect the returned geometry.
            Rect re = _geometry.GetRenderBounds(new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Colors.Green), 5), 10, System.Windows.Media.ToleranceType.Relative);
            Console.WriteLine($"p1:{pointStart} p2:{pointEnd} rect:{re}");

            return _geometry;
        }
        /// <summary>
        /// Returns one straight segment as an open figure. The context is closed when the using
        /// block is left, before the caller receives the geometry, so the returned geometry is
        /// complete.
        /// </summary>
        public StreamGeometry DrawLine(Point startPt, Point endPt, bool isSpotLine = false)
        {

            StreamGeometry _geometry = new StreamGeometry
            {
                FillRule = FillRule.EvenOdd
            };

            using (StreamGeometryContext geometryContext = _geometry.Open())
            {
                geometryContext.BeginFigure(startPt, true, false);
                geometryContext.LineTo(endPt, true, true);
                return _geometry;
            }
        }

        /// <summary>
        /// Repositions the mask hole to new screen coordinates once the rectangle has been drawn.
        /// The work is queued at Render priority, so it runs after this call returns. Strokes are
        /// not transformed here because they live in mainCanvas coordinates and move with the
        /// canvas.
        /// </summary>
        public void MoveSpotWindow(System.Windows.Point start, System.Windows.Point end, Action<MaskWindow, bool> ReSizeAction)
        {
            if (!isDrawRectCompleted)
                return;

            this.mainCanvas.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                System.Windows.Point startNew = this.rootCanvas.PointFromScreen(start);
                System.Windows.Point endNew = this.rootCanvas.PointFromScreen(end);

                // new Rect accepts the corners in either order, but mainCanvas is placed at the
                // start point, so start must be the top-left corner for the canvas and the hole to
                // line up.
                drawRectStartPoint = startNew;
                drawRectEndPoint = endNew;
                this.drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);

                // The dark overlay is the full-area geometry minus the rectangle, which leaves a
                // clear hole over the selection.
                this.mainPath.Data = (System.Windows.Media.Geometry)Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                RefreshTooBarPosion(drawRectEndPoint);

                this.mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                this.mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                this.mainCanvas.Width = Math.Abs(drawRectEndPoint.X - drawRectStartPoint.X);
                this.mainCanvas.Height = Math.Abs(drawRectEndPoint.Y - drawRectStartPoint.Y);

                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);

                // In show mode the overlay is darker and the canvas stops taking input, so nothing
                // can be drawn while presenting.
                if (this.maskViewModel.IsShowMode)
                {
                    mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;
                    mainCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                    this.rootCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush; ;
                    mainCanvas.IsHitTestVisible = false;
                }

                // The callback runs after the rectangle, canvas and handles have been updated, and
                // receives this window and the current show-mode flag.
                this.mainCanvas.Dispatcher.Invoke(new System.Action(() =>
                {
                    ReSizeAction?.Invoke(this, this.maskViewModel.IsShowMode);
                }), System.Windows.Threading.DispatcherPriority.Render);
                return;
            }), System.Windows.Threading.DispatcherPriority.Render);
        }
        /// <summary>
        /// Resizes the mask to new screen coordinates and scales the ink to match. The scale
        /// factors come from the ratio of the new size to the stored rectangle, for example an old
        /// width of 200 and a new width of 300 give 1.5. They must therefore be computed before
        /// drawRectStartPoint and drawRectEndPoint are overwritten.
        /// </summary>
        public void ScaleMask(double scale, System.Windows.Point startNew, System.Windows.Point endNew, System.Action ReSizeAction)
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {

                System.Windows.Point start = this.rootCanvas.PointFromScreen(startNew);
                System.Windows.Point end = this.rootCanvas.PointFromScreen(endNew);

                double wscale = (Math.Abs(start.X - end.X) / Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X));
                double hscale = (Math.Abs(start.Y - end.Y) / Math.Abs(drawRectStartPoint.Y - drawRectEndPoint.Y));

                System.Console.WriteLine($"scale:{scale} new wScale:{wscale} hScale:{hscale}");
                drawRectStartPoint = start;
                drawRectEndPoint = end;
                this.drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);

                this.mainPath.Data = (System.Windows.Media.Geometry)Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                RefreshTooBarPosion(drawRectEndPoint);

                // mainCanvas is moved and resized before the strokes are scaled, so the ink is
                // transformed inside the canvas's new bounds.
                this.mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                this.mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                this.mainCanvas.Width = this.drawRect.Rect.Width;
                this.mainCanvas.Height = this.drawRect.Rect.Height;

                ScaleStrokesLocation(wscale, hscale);

                // Handles are moved only after the rectangle fields hold the new points, because
                // they are built from those values.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
                return;
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        public static void DEBUGOutput(string info)
        {
        }
    }
}
