/*
 * Handles the mouse and keyboard input of a full-screen mask window. In it the user drags out a
 * capture rectangle, resizes it with edge and corner handles, draws shapes, text and polygons
 * inside it, and undoes those edits. Mouse-down decides whether a click starts a new selection,
 * adds a polygon point or records a drag origin. Preview mouse-move then stretches either the
 * cutout or the shape currently being drawn (visualObjectModel). Handle drags move
 * drawRectStartPoint or drawRectEndPoint and shift drawn objects by the opposite amount. Undo pops
 * IDs from HistoryList and either replays free-hand brush groups or asks the matching object to
 * roll itself back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.Models;
using ZenlaNix.SpotLight.UserControls;
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using UserDrawOpreateType = SELMELIO.Enums.UserDrawOpreateType;
using SELMELIO.SpotLightLib.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using Point = System.Windows.Point;

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// MaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : Window, IDisposable
    {
        private void MaskWindow_PreviewMouseMove1(object sender, MouseEventArgs e)
        {
            #region draw rect
            // While a selection has been started on mouse-down but not yet completed, every move
            // makes the cursor the new end corner of the cutout.
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                this.drawRectEndPoint = e.GetPosition(mainCanvas);

                if (this.drawRectEndPoint.X == 7 && this.drawRectEndPoint.Y == 7)
                {
                    return;
                }

                // Rect built from two corners normalizes itself, so dragging up or left works too:
                // start (100,100) and end (40,60) give a rect at (40,60) of size 60x40.
                drawRect.Rect = new Rect(this.drawRectStartPoint, this.drawRectEndPoint);

                // Excluding the selection from oriRectGeometry cuts a hole in the overlay path, so
                // the chosen area shows through while the rest stays dimmed.
                mainPath.Data = Geometry.Combine(
                   oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                // The toolbar is repositioned relative to the current end corner on every move.
                this.RefreshTooBarPosion(this.drawRectEndPoint);

            }

            #endregion
            // A move with the left button pressed over the close button closes the window at once
            // and skips all drawing logic below.
            if (e.LeftButton == MouseButtonState.Pressed && e.OriginalSource is SELMELIO.CaptureLib.CustomControl.IconHorizontalTextCheckBox)
            {
                if ((e.OriginalSource as SELMELIO.CaptureLib.CustomControl.IconHorizontalTextCheckBox).Name == "btn_Close")
                {
                    btn_Close_Click(sender, e);
                    return;

                }
            }
            // Measured in mainCanvas coordinates, the same space that Start and End of drawn
            // objects use.
            var point = e.GetPosition(mainCanvas);
            // In polygon mode, once a point has been placed, a move only updates the rubber-band
            // point that mainCanvas renders for the pending edge, and shape stretching below is
            // skipped.
            if (mainCanvas.IsDrawNewPoint && this.UserOperate == UserDrawOpreateType.DrawPolygon)
            {
                mainCanvas.MouseMovePoint = point;
                mainCanvas.InvalidateVisual();
                return;
            }
            // visualObjectModel is the shape being drawn. Its Start is the fixed anchor, and each
            // move with the left button held resizes it to the box between Start and the cursor.
            if (visualObjectModel != null)
            {
                Point point2 = visualObjectModel.Start;
                Point point3 = e.GetPosition(rootCanvas);
                if (e.LeftButton == MouseButtonState.Pressed && mainCanvas.EditingMode == InkCanvasEditingMode.None)
                {
                    if (visualObjectModel == null)
                    {
                        visualObjectModel = UserPaintObjects.LastOrDefault();
                    }
                    if (visualObjectModel == null)
                    {
                        return;

                    }
                    // End always follows the cursor, even when it lies up or left of Start; only
                    // the size and position below are normalized.
                    visualObjectModel.End = point;
                    if (visualObjectModel != null)
                    {

                        // Size is the absolute distance on each axis, e.g. Start (50,80) and
                        // cursor (20,100) give width 30 and height 20.
                        visualObjectModel.Width = Math.Abs(point2.X - point.X);
                        visualObjectModel.Height = Math.Abs(point2.Y - point.Y);
                        // Path-based shapes get a 15 px margin on every side: size grows by 30 and
                        // the top-left moves 15 up and left. With the example above that is width
                        // 60, height 50, left 5, top 65.
                        if (visualObjectModel.Content is Path)
                        {
                            visualObjectModel.Width += 30;
                            visualObjectModel.Height += 30;
                            visualObjectModel.SetValue(InkCanvas.LeftProperty, Math.Min(point2.X, point.X) - 15);
                            visualObjectModel.SetValue(InkCanvas.TopProperty, Math.Min(point2.Y, point.Y) - 15);

                            Path path = visualObjectModel.Content as Path;
                            if (path == null)
                            {
                                return;
                            }
                            // The endpoints are translated into the container's own coordinates
                            // because the path geometry is drawn relative to the container, which
                            // was just moved.
                            Point pt3 = mainCanvas.TranslatePoint(visualObjectModel.Start, visualObjectModel);
                            Point pt4 = mainCanvas.TranslatePoint(visualObjectModel.End, visualObjectModel);
                            switch (visualObjectModel.UserOperate)
                            {
                                case UserDrawOpreateType.DrawArrow:
                                    // The first angle argument is 15 degrees converted to radians.
                                    path.Data = this.DrawArrow(pt3, pt4, 15.0 * Math.PI / 180.0, 20);
                                    break;
                                case UserDrawOpreateType.DrawLine:
                                case UserDrawOpreateType.DrawNextInkArrow:
                                    // Plain lines and ink arrows share DrawLine; the flag is true
                                    // only for DrawNextInkArrow.
                                    path.Data = DrawLine(pt3, pt4, visualObjectModel.UserOperate == UserDrawOpreateType.DrawNextInkArrow);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {

                            // Non-path shapes get no margin; their top-left is the smaller
                            // coordinate of Start and the cursor on each axis.
                            visualObjectModel.SetValue(InkCanvas.TopProperty, point2.Y > point.Y ? point.Y : point2.Y);
                            visualObjectModel.SetValue(InkCanvas.LeftProperty, point2.X > point.X ? point.X : point2.X);
                        }


                    }


                }
                else
                {
                    // Releasing the button, or an active ink editing mode, drops the reference, so
                    // later moves no longer resize this shape.
                    visualObjectModel = null;
                }
            }
        }

        private void MaskWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            #region 画多边形


            // Polygon handling gets the first chance at the click; when ProcessPloygon reports it
            // handled the click, nothing else in this handler runs.
            if (this.ProcessPloygon(e))
            {
                return;
            }
            // Records that the press landed directly on the ink canvas rather than on a child
            // element.
            if (e.OriginalSource is LANTEVANInkCanvas)
            {
                isClickInInkCanvas = true;
            }
            #endregion

            #region 当对象被选中的时候拖动
            // Any exception in this block is swallowed, so the click still reaches the scaling and
            // selection checks below.
            try
            {
                var point33 = e.GetPosition(mainCanvas);
                // mainCanvas sits at the selection's top-left and has its size, so this test is
                // true only for clicks strictly inside the selection. Such a click ends the
                // current shape.
                if (point33.X > 0 && point33.X < drawRect.Rect.Width && point33.Y > 0 && point33.Y < drawRect.Rect.Height)
                {
                    visualObjectModel = null;

                    #region 绘制多边形点移动点
                    // In polygon mode every inner click appends a draggable 10x10 handle. The
                    // first click also creates the DataModel, with a unique "polygon_" plus GUID
                    // ID, and registers it as mainCanvas's current model.
                    if (this.UserOperate == UserDrawOpreateType.DrawPolygon)
                    {
                        // Setting IsDrawNewPoint makes the following mouse moves feed the
                        // rubber-band point in the move handler.
                        mainCanvas.IsDrawNewPoint = true;

                        if (dataModel == null)
                        {

                            dataModel = new DataModel() { ID = "polygon" + "_" + Guid.NewGuid().ToString("N") };
                            dataModel.Name = dataModel.ID;
                            mainCanvas.CurrentId = dataModel.ID;
                            mainCanvas.DataModels.Add(dataModel);
                            // Seeding MouseMovePoint with the click keeps the first rubber-band
                            // edge from starting at a stale position.
                            mainCanvas.MouseMovePoint = point33;
                        }
                        var controlPoint = new DragPointControl();
                        DragControlDragBehavior drag = new DragControlDragBehavior();
                        Interaction.GetBehaviors(controlPoint).Add(drag);
                        controlPoint.Height = 10;
                        controlPoint.Width = 10;
                        controlPoint.ControlPoint = point33;
                        // Offsetting by half the handle size (5) centers the 10x10 handle on the
                        // clicked point.
                        controlPoint.SetValue(InkCanvas.LeftProperty, controlPoint.ControlPoint.X - 5);
                        controlPoint.SetValue(InkCanvas.TopProperty, controlPoint.ControlPoint.Y - 5);
                        // The handle carries the model's ID so it can be matched back to its
                        // polygon.
                        controlPoint.ID = dataModel.ID;
                        mainCanvas.Children.Add(controlPoint);

                        dataModel.PointControls.Add(controlPoint);

                        // Forces mainCanvas to redraw the polygon with the new vertex.
                        mainCanvas.InvalidateVisual();

                    }
                    #endregion
                }

            }
            catch
            {


            }

            #endregion

            #region  拉伸模式下不允许画图和拉伸

            // Returning here also leaves vectorDragStart unchanged, so it keeps the value from the
            // last click that got this far.
            if (isScaled)
            {
                return;
            }

            #endregion
            #region 区域内：画图或拉伸
            if (isSelected)
            {
                return;
            }
            // The drag origin is stored in rootCanvas coordinates, not mainCanvas coordinates.
            Point point22 = e.GetPosition(rootCanvas);
            vectorDragStart = new Vector(point22.X, point22.Y);
            // Only before a selection is completed can a press start a new one, and only when it
            // lands on a Path such as the overlay. Start and end are set to the same point, giving
            // a zero-size rect until the move handler grows it.
            if (!isDrawRectCompleted)
            {

                if (e.Source is Path)
                {
                    isBeginSelectRect = true;
                    this.drawRectStartPoint = e.GetPosition(this.mainCanvas);
                    drawRect.Rect = new Rect(this.drawRectStartPoint, this.drawRectStartPoint);
                }

            }
            #endregion


        }

        /// <summary>
        /// 控制点移动
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void UserDragMove(object o, MouseEventArgs e)
        {

            // In show mode handle drags are ignored entirely.
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            // Any exception abandons the rest of this move event silently.
            try
            {
                // Moves without the left button held are not treated as drags.
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }
                if (o is PointControl)
                {
                    var controlDrager = o as PointControl;

                    if (controlDrager == null)
                    {
                        return;

                    }
                    Point point2 = e.GetPosition(rootCanvas);
                    // On the first move of a drag the handles are hidden and dragMoverStart is
                    // seeded with the current position, so the first delta is zero.
                    if (!isUserDragResize)
                    {
                        ShowOrHidePointControl(System.Windows.Visibility.Collapsed);
                    }
                    // mainCanvas stays hidden for the whole resize.
                    this.mainCanvas.Visibility = System.Windows.Visibility.Hidden;
                    Point point = e.GetPosition(rootCanvas);
                    if (!isUserDragResize)
                    {
                        dragMoverStart = new Vector(point2.X, point2.Y);

                    }
                    isUserDragResize = true;
                    Vector vector2 = new Vector(point.X, point.Y);
                    // The delta is measured from the previous move event, and dragMoverStart then
                    // advances, so each event applies only the new step. For example, previous
                    // (200,150) and now (205,147) give (5,-3).
                    Vector vector = Vector.Subtract(vector2, dragMoverStart);
                    dragMoverStart = vector2;

                    // Each handle changes only the coordinates it controls. drawRectStartPoint
                    // holds left and top, drawRectEndPoint holds right and bottom, so
                    // RightTopCorner moves start.Y and end.X, and LeftBottomCorner moves start.X
                    // and end.Y.
                    switch (controlDrager.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            this.drawRectStartPoint = new Point(this.drawRectStartPoint.X + vector.X, this.drawRectStartPoint.Y + vector.Y);
                            break;
                        case PointControlPosionEnum.TopMiddle:
                            this.drawRectStartPoint = new Point(this.drawRectStartPoint.X, this.drawRectStartPoint.Y + vector.Y);
                            break;

                        case PointControlPosionEnum.RightTopCorner:
                            this.drawRectStartPoint = new Point(this.drawRectStartPoint.X, this.drawRectStartPoint.Y + vector.Y);
                            this.drawRectEndPoint = new Point(this.drawRectEndPoint.X + vector.X, this.drawRectEndPoint.Y);
                            break;

                        case PointControlPosionEnum.RightMiddle:
                            this.drawRectEndPoint = new Point(this.drawRectEndPoint.X + vector.X, this.drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightBottomCorner:
                            this.drawRectEndPoint = new Point(this.drawRectEndPoint.X + vector.X, this.drawRectEndPoint.Y + vector.Y);
                            break;
                        case PointControlPosionEnum.BottomMiddle:
                            this.drawRectEndPoint = new Point(this.drawRectEndPoint.X, this.drawRectEndPoint.Y + vector.Y);
                            break;

                        case PointControlPosionEnum.LeftBottomCorner:
                            this.drawRectStartPoint = new Point(this.drawRectStartPoint.X + vector.X, this.drawRectStartPoint.Y);
                            this.drawRectEndPoint = new Point(this.drawRectEndPoint.X, this.drawRectEndPoint.Y + vector.Y);
                            break;

                        case PointControlPosionEnum.LeftMiddle:
                            this.drawRectStartPoint = new Point(this.drawRectStartPoint.X + vector.X, this.drawRectStartPoint.Y);
                            break;
                        default:
                            break;
                    }

                    // The cutout is rebuilt the same way as while drawing the selection.
                    drawRect.Rect = new Rect(this.drawRectStartPoint, this.drawRectEndPoint);
                    mainPath.Data = Geometry.Combine(
                      oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                    // mainCanvas's origin follows drawRectStartPoint and its size follows the
                    // rect, so dragging a left or top handle moves the origin of everything drawn
                    // inside it.
                    mainCanvas.SetValue(Canvas.TopProperty, this.drawRectStartPoint.Y);
                    mainCanvas.SetValue(Canvas.LeftProperty, this.drawRectStartPoint.X);
                    mainCanvas.Width = drawRect.Rect.Width;
                    mainCanvas.Height = drawRect.Rect.Height;
                    double v = 0;
                    double w = 0;
                    // Only handles that move the left or top edge shift mainCanvas's origin. Those
                    // cases pass the delta on the moved axes to UpdateStrokesLocation; right and
                    // bottom handles leave the origin and strokes as they are.
                    switch (controlDrager.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            UpdateStrokesLocation(vector.X, vector.Y, false);
                            break;

                        case PointControlPosionEnum.TopMiddle:
                            UpdateStrokesLocation(0, vector.Y, false);
                            break;

                        case PointControlPosionEnum.RightTopCorner:
                            UpdateStrokesLocation(0, vector.Y, false);
                            break;
                        case PointControlPosionEnum.LeftBottomCorner:
                            UpdateStrokesLocation(vector.X, 0, false);
                            break;

                        case PointControlPosionEnum.LeftMiddle:
                            UpdateStrokesLocation(vector.X, 0, false);
                            break;
                        default:
                            break;
                    }
                    foreach (var m in UserPaintObjects)
                    {
                        // Brush drawings, stroke items, highlights and removed objects are not
                        // moved in this loop.
                        if (m.UserOperate == UserDrawOpreateType.DrawBrush || m.IsStroke || m.UserOperate == UserDrawOpreateType.HighLight || m.IsRemoved)
                        {
                            continue;
                        }
                        v = (double)m.GetValue(InkCanvas.LeftProperty);
                        w = (double)m.GetValue(InkCanvas.TopProperty);
                        // Objects shift opposite to the origin. Dragging LeftTopCorner by (5,-3)
                        // lowers each Left by 5 and raises each Top by 3, with Start and End
                        // adjusted alike, so the objects keep their place on screen.
                        switch (controlDrager.PosionType)
                        {
                            case PointControlPosionEnum.LeftTopCorner:
                                m.Start = new System.Windows.Point(m.Start.X - vector.X, m.Start.Y - vector.Y);
                                m.End = new System.Windows.Point(m.End.X - vector.X, m.End.Y - vector.Y);
                                m.SetValue(InkCanvas.LeftProperty, v - vector.X);
                                m.SetValue(InkCanvas.TopProperty, w - vector.Y);
                                break;

                            case PointControlPosionEnum.TopMiddle:
                                m.Start = new System.Windows.Point(m.Start.X, m.Start.Y - vector.Y);
                                m.End = new System.Windows.Point(m.End.X, m.End.Y - vector.Y);
                                m.SetValue(InkCanvas.TopProperty, w - vector.Y);
                                break;

                            case PointControlPosionEnum.RightTopCorner:
                                m.Start = new System.Windows.Point(m.Start.X, m.Start.Y - vector.Y);
                                m.End = new System.Windows.Point(m.End.X, m.End.Y - vector.Y);
                                m.SetValue(InkCanvas.TopProperty, w - vector.Y);
                                break;
                            case PointControlPosionEnum.LeftBottomCorner:
                                m.Start = new System.Windows.Point(m.Start.X - vector.X, m.Start.Y);
                                m.End = new System.Windows.Point(m.End.X - vector.X, m.End.Y);
                                m.SetValue(InkCanvas.LeftProperty, v - vector.X);
                                break;

                            case PointControlPosionEnum.LeftMiddle:
                                m.Start = new System.Windows.Point(m.Start.X - vector.X, m.Start.Y);
                                m.End = new System.Windows.Point(m.End.X - vector.X, m.End.Y);
                                m.SetValue(InkCanvas.LeftProperty, v - vector.X);
                                break;

                            default:
                                break;
                        }


                    }

                }

            }
            catch
            {


            }



        }


        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window directly, with none of the cleanup in btn_Close_Click.
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }



        /// <summary>
        /// 避免文本框修改时遮挡光标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox item = sender as TextBox;

                // Called on every text change so the box grows as lines are added.
                RefreshTextBox(item);
            }


        }


        private void RefreshTextBox(TextBox textBox)
        {
            // A text box is linked to its paint object by having the object's ID as its Name.
            var model = UserPaintObjects.Where(v => v != null && v.ID == textBox.Name).FirstOrDefault();
            if (textBox == null || model == null)
            {
                return;
            }
            // The text is measured in the box's own font with CRLF pairs removed, giving the
            // height of one line of text.
            FormattedText formattedText = new FormattedText(
textBox.Text.Replace("\r\n", ""),
 CultureInfo.CurrentCulture,
 FlowDirection.LeftToRight,
 new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch),
 textBox.FontSize,
 textBox.Foreground);
            // The object's height becomes line height times LineCount plus 10, and only grows: a
            // 20 px line with 3 lines needs 70, and a model already taller is left alone.
            if (model.Height < formattedText.Height* textBox.LineCount+10)
            {
                model.Height = formattedText.Height * textBox.LineCount + 10;
            }


        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                var item = sender as TextBox;
                if (item == null)
                {
                    return;
                }
                // Losing focus turns the box into a borderless, read-only label that no longer
                // takes mouse hits.
                item.BorderBrush = new SolidColorBrush(Colors.Transparent);
                item.BorderThickness = new Thickness(0);
                item.IsReadOnly = true;
                item.IsHitTestVisible = false;

                // The current tool is reset to none once text editing ends.
                UserOperate = UserDrawOpreateType.None;
            }
        }



        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = sender as TextBox;
            if (item == null)
            {
                return;
            }
            // A double-click switches the box back to editable.
            item.IsReadOnly = false;





        }

        /// <summary>
        /// 当前颜色块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void color1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                Border item = sender as Border;
                // The fill color is also made the current stroke brush.
                maskViewModel.SelectedColor = item.Background as SolidColorBrush;
                maskViewModel.StrokeBrush = maskViewModel.SelectedColor;
                // For selected objects, a history snapshot is taken and tagged SetRectBackground
                // before the change, so undo can roll the colors back. Opacity becomes 0.7 when
                // IsShowRect is set, otherwise 0.95.
                foreach (var model1 in UserPaintObjects.Where(vv => vv.IsUserSelected))
                {
                    model1.AddHistory(false);
                    model1.UserHistoryOperate = UserHistoryOperateEnum.SetRectBackground;
                    model1.Brush = maskViewModel.SelectedColor;
                    model1.StrokeBrush = maskViewModel.StrokeBrush;
                    model1.Opacity = model1.IsShowRect ? 0.7 : 0.95;
                    if (!(model1.Content is Shape))
                    {
                        break;
                    }
                    Shape path = model1.Content as Shape;
                    // Shape content gets both fill and stroke in the new brush.
                    path.Fill = maskViewModel.SelectedColor;
                    path.Stroke = maskViewModel.StrokeBrush;
                    break;
                }
            }
        }
        /// <summary>
        /// 当前笔颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void color2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                Border item = sender as Border;
                maskViewModel.SelectPenColor = item.Background as SolidColorBrush;
                maskViewModel.StrokeBrush = maskViewModel.SelectPenColor;
                // The pen color is pushed into the ink canvas drawing attributes before any
                // selected object is recolored.
                this.SetDrawingAttributes();
                foreach (var model1 in UserPaintObjects.Where(vv => vv.IsUserSelected))
                {
                    // As with the fill color, a history snapshot precedes the change, and the
                    // object's Brush and StrokeBrush both take the pen color.
                    model1.AddHistory(false);
                    model1.UserHistoryOperate = UserHistoryOperateEnum.SetRectBackground;
                    model1.Brush = maskViewModel.StrokeBrush;
                    model1.StrokeBrush = maskViewModel.StrokeBrush;
                    model1.Opacity = model1.IsShowRect ? 0.7 : 0.95;
                    if (!(model1.Content is Shape))
                    {
                        break;
                    }
                    Shape path = model1.Content as Shape;
                    // Rectangles and ellipses get only a new outline; arrows and lines get the pen
                    // color as both stroke and fill; other shape kinds keep their visuals.
                    switch (model1.UserOperate)
                    {
                        case UserDrawOpreateType.DrawRectangle:
                        case UserDrawOpreateType.DrawEllipse:
                            path.Stroke = model1.StrokeBrush;
                            break;
                        case UserDrawOpreateType.DrawArrow:
                        case UserDrawOpreateType.DrawLine:
                        case UserDrawOpreateType.DrawNextInkArrow:
                            path.Stroke = model1.StrokeBrush;
                            path.Fill = model1.StrokeBrush;
                            break;
                        default:
                            break;

                    }

                    break;
                }
            }
        }


        private void btn_MoHu_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the FillRectBorder operation with the stroke brush reset to the current
            // fill color.
            maskViewModel.StrokeBrush = maskViewModel.SelectedColor;
            isClearBg = false;
            this.SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.FillRectBorder, InkCanvasEditingMode.None, true);
        }
        private void btn_SelectColor7LineStyle_Click(object sender, RoutedEventArgs e)
        {
            // Reapplies the current operation and editing mode without changing them.
            this.SetModel(false, false, Cursors.Arrow, UserOperate, userEditingMode, true);
        }

        private void btn_Text_Click(object sender, RoutedEventArgs e)
        {
            // The text tool is selected only when its toggle is checked; the revert flag is
            // cleared as well.
            if (maskViewModel.IsTextChecked)
            {
                this.SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DrawFreeText, InkCanvasEditingMode.None, false);
                this.ReSetSelectOperate(UserOperate, null);
                this.isRevertOpt = false;
            }
        }



        private void btn_Revert_Click(object sender, RoutedEventArgs e)
        {
            // The undo button acts as a one-shot press and is unchecked at once.
            btn_Revert.IsChecked = false;
            ReStorePath();
            // With nothing left to undo, ReOpenMaskWindowHandler is invoked with (false, false)
            // instead of reverting.
            if (HistoryList.Count == 0)
            {
                this.ReOpenMaskWindowHandler?.Invoke(false, false);
                return;
            }
            // History entries up to baseObjectCount are never undone: with baseObjectCount 3, a
            // history of 3 does nothing, while 4 allows one more undo.
            if (baseObjectCount > 0 && HistoryList.Count == baseObjectCount)
            {
                return;
            }
            Revert();


        }

        private void Revert()
        {
            // Each history entry is an object ID; the entry is popped before the lookup, so an ID
            // that no longer matches an object is simply discarded.
            var item = HistoryList.LastOrDefault();
            HistoryList.RemoveAt(HistoryList.Count - 1);
            if (string.IsNullOrEmpty(item))
            {
                return;
            }
            // The same ID can appear more than once, and the last matching object is the one
            // reverted.
            var model = (from v in UserPaintObjects
                         where v.ID == item
                         select v).LastOrDefault();
            if (model == null)
            {
                return;
            }
            // For brush drawings, isRevertOpt is true only while mainCanvas.Strokes is changed. A
            // DrawNew or None entry had added strokes, so they are removed; any other entry puts
            // them back. The rest of the brush group is then undone too.
            if (model.UserOperate == UserDrawOpreateType.DrawBrush)
            {
                isRevertOpt = true;
                if (model.UserHistoryOperate == UserHistoryOperateEnum.DrawNew || model.UserHistoryOperate == UserHistoryOperateEnum.None)
                {
                    mainCanvas.Strokes.Remove(model.Strokes);
                    this.isRevertOpt = false;
                    UserPaintObjects.Remove(model);
                    RevertDrawFreeLine(model.GroupId);
                    return;
                }
                mainCanvas.Strokes.Add(model.Strokes);
                this.isRevertOpt = false;
                UserPaintObjects.Remove(model);
                RevertDrawFreeLine(model.GroupId);
                return;
            }
            // When RevertAction returns false, the object is detached completely: its handlers are
            // unhooked and it leaves both UserPaintObjects and the canvas.
            if (!model.RevertAction())
            {
                RemoveItemHandler(model);
                UserPaintObjects.Remove(model);

                mainCanvas.Children.Remove(model);
            }

        }

        /// <summary>
        /// Undoes the trailing brush objects of one group, popping one history entry for each, so a
        /// multi-part free-hand drawing goes away in a single click. It recurses until the last
        /// object is not a brush drawing, belongs to another group, or the list is empty. An empty
        /// groupId matches any brush drawing. Example: list ending brush A, B, C of group g, then
        /// Revert removes C, and this removes B, then A, and stops at a rectangle.
        /// </summary>
        private void RevertDrawFreeLine(string groupId = "")
        {
            var m1 = UserPaintObjects.LastOrDefault();

            if (m1 == null || m1.UserOperate != UserDrawOpreateType.DrawBrush)
            {
                return;
            }
            if (!string.IsNullOrEmpty(groupId) && groupId != m1.GroupId)
            {
                return;
            }
            if (m1.UserOperate == UserDrawOpreateType.DrawBrush)
            {
                HistoryList.RemoveAt(HistoryList.Count - 1);
                this.isRevertOpt = true;

                if (m1.UserHistoryOperate == UserHistoryOperateEnum.DrawNew || m1.UserHistoryOperate == UserHistoryOperateEnum.None)
                {
                    mainCanvas.Strokes.Remove(m1.Strokes);
                    this.isRevertOpt = false;
                    UserPaintObjects.Remove(m1);
                    RevertDrawFreeLine(m1.GroupId);
                    return;
                }
                mainCanvas.Strokes.Add(m1.Strokes);
                this.isRevertOpt = false;
                UserPaintObjects.Remove(m1);
                RevertDrawFreeLine(m1.GroupId);
            }

        }


        /// <summary>
        /// Unhooks the six handlers this window subscribes to on each drawn item, so a removed item
        /// no longer calls back into the window.
        /// </summary>
        private void RemoveItemHandler(InkCanvasChildItem model)
        {
            if (model == null)
            {
                return;
            }
            #region 绑定事件
            model.MouseEnter -= this.RectangleBlock_MouseEnter;
            model.MouseLeftButtonDown -= this.VisualObject_MouseLeftButtonDown;
            model.MouseLeave -= this.VisualObject_MouseLeave;
            model.RestoreTargetVisualOrderHandler -= this.RestoreTargetVisual;
            model.WhenAddHistoryHandler -= this.AddHistory;
            model.WhenDragCompletedHandler -= this.UpdatePosition;
            #endregion
        }

        private void btn_Scale_Click(object sender, RoutedEventArgs e)
        {
            // Scaling is only possible once a selection exists.
            if (!isDrawRectCompleted)
            {
                return;
            }
            // Toggles isScaled, swapping the button's icon and tooltip to match the new state.
            if (isScaled)
            {

                btn_Scale.IconText = "\ue60B";

                btn_Scale.ToolTip = "全屏";
                isScaled = false;
            }
            else
            {
                btn_Scale.IsChecked = false;//调整大小时 全屏按钮取消不被选中
                btn_Scale.IconText = "\ue64C";


                btn_Scale.ToolTip = "还原";
                isScaled = true;
            }
            this.maskViewModel.IsOperateChecked = false;
            // The rubber tool is turned off when scaling, and the current mode is then reapplied
            // with SetModel.
            if (UserOperate == UserDrawOpreateType.Rubber)
            {
                this.maskViewModel.IsRubberChecked = false;
                UserOperate = UserDrawOpreateType.None;
            }
            SetModel(false, false, Cursors.Arrow, UserOperate, userEditingMode, true);
            // The queued work runs after this handler returns, so the mode changes above are
            // applied first.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var m in from v in UserPaintObjects where v != null && !v.IsRemoved select v)
                {
                    // Polygon points are rewritten in place from object-local coordinates to
                    // screen coordinates before saving.
                    if (m.UserOperate == UserDrawOpreateType.DrawPolygon || m.OriUserOperate == UserDrawOpreateType.DrawPolygon)
                    {
                        var left = (double)m.GetValue(InkCanvas.LeftProperty);
                        var top = (double)m.GetValue(InkCanvas.TopProperty);
                        Point p2 = new Point();
                        #region  先处理各个点
                        foreach (var p1 in m.PagePoint)
                        {
                            p2 = m.PointToScreen(new Point(p1.PointX, p1.PointY));
                            p1.PointX = p2.X;
                            p1.PointY = p2.Y;

                        }
                        #endregion
                    }
                }

                this.rootCanvas.PointToScreen(drawRectStartPoint);
                this.rootCanvas.PointToScreen(drawRectEndPoint);

                // Triggers the save; the background task below waits for isSaveSuccess.
                this.btn_Save_Click(null, null);
                // A thread-pool task polls isSaveSuccess every 100 ms, keeping the UI thread free,
                // and then returns to the UI thread at Render priority to call FullScreenData with
                // the saved data and the new scale state.
                Task.Factory.StartNew(
               () =>
               {
                   while (true)
                   {
                       if (isSaveSuccess)
                       {
                           break;
                       }
                       Thread.Sleep(100);
                   }
                   this.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       FullScreenData(fillRectDataRoot, isScaled);

                   }), DispatcherPriority.Render);
               });


            }));




        }
        /// <summary>
        /// 关闭弹框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // The move handler is unsubscribed first because a move over the close button calls
            // this method; without that, later move events could reach a closing window.
            this.PreviewMouseMove -= new MouseEventHandler(MaskWindow_PreviewMouseMove1);

            // All drawn objects are cleared before the window closes.
            this.UserPaintObjects.Clear();
            Close();
        }
    }
}
