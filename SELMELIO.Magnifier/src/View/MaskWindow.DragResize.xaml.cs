/*
 * Handles the mask window's input: dragging its handles to resize the clear rectangle in a dimmed
 * overlay, Escape to close, text boxes that resize to their text, palette clicks that recolour
 * selected annotations, and bottom-menu buttons that change the drawing mode. A resize is a run of
 * mouse-move events on handle controls. The first move of a run records the pointer in
 * dragMoverStart, and each later move applies only the change since the previous accepted
 * position. Each step updates drawRectStartPoint and drawRectEndPoint, rebuilds the overlay path,
 * and repositions mainCanvas on the new rectangle. If the canvas origin moved, every annotation in
 * UserPaintObjects is shifted the opposite way so it stays in place on screen. The palette
 * handlers and RefreshTextBox use the same UserPaintObjects list, finding an annotation by the
 * Name of its visual element.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using SELMELIO.Models;
using SELMELIO.Windows.View;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.Models.Interface;
using SELMELIO.DataAnalytics;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Utilities;
using SELMELIO.Enums;
using System.Xml.Serialization;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindow : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        #region params

        #region Drag and resize

        /// <summary>
        /// 拖动调节蒙版大小
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void UserDragMove(object o, MouseEventArgs e)
        {
            // In show mode the mask cannot be resized, and the method returns before
            // IsPagePointHasValue is touched.
            if (maskViewModel.IsShowMode)
            {
                return;
            }

            // Every move event outside show mode clears IsPagePointHasValue, even when no button
            // is held or the sender is not a handle.
            IsPagePointHasValue = false;
            // Any exception in the body is caught and ignored, so the move ends with whatever
            // updates were already made to the rectangle and the annotations.
            try
            {
                // Only moves with the left button held change anything; plain hovering over a
                // handle ends here.
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                // Only handle controls resize the mask, and the handle's PosionType decides which
                // edges move.
                if (o is PointControl)
                {
                    var ctl = o as PointControl;
                    if (ctl == null)
                    {
                        return;
                    }

                    var pos = e.GetPosition(rootCanvas);

                    #region 计算是否超出限定范围

                    // The pointer is converted to screen coordinates so it can be compared with
                    // the screen corners of the page area. A move outside that area is dropped
                    // without updating dragMoverStart, so the next move inside the area carries
                    // the full distance since the last accepted point.
                    var point = rootCanvas.PointToScreen(pos);
                    if (point.X < PDFLeftScreenCornerPoint.X ||
                        point.Y < PDFLeftScreenCornerPoint.Y ||
                        point.X > PDFRightScreenCornerPoint.X ||
                        point.Y > PDFRightScreenCornerPoint.Y)
                    {
                        return;
                    }
                    #endregion

                    // On the first accepted move of a drag the resize handles are hidden.
                    if (!isUserDragResize)
                    {
                        ShowOrHidePointControl(Visibility.Collapsed);
                    }

                    // The drawing canvas stays hidden while the rectangle is being changed.
                    mainCanvas.Visibility = Visibility.Hidden;
                    // This is read from the same event as pos, so it gives the same point.
                    var newPos = e.GetPosition(rootCanvas);

                    #region 计算拖动点偏移量

                    // The first move of a drag seeds the reference point with the current
                    // position, so its offset is zero and the rectangle does not jump.
                    if (!isUserDragResize)
                    {
                        dragMoverStart = new Vector(pos.X, pos.Y);
                    }

                    isUserDragResize = true;

                    // The offset is the change since the previous accepted move, and the reference
                    // then advances. For example, a previous point of (100,50) and a new point of
                    // (104,47) give an offset of (4,-3), and (104,47) becomes the next reference.
                    var newVector = new Vector(newPos.X, newPos.Y);
                    var offset = Vector.Subtract(newVector, dragMoverStart);
                    dragMoverStart = newVector;

                    #endregion

                    #region 重绘画板

                    // Handles on the left or top edge move drawRectStartPoint, and handles on the
                    // right or bottom edge move drawRectEndPoint, each only along its own axes.
                    // For example, LeftTopCorner with an offset of (4,-3) moves a start of (10,20)
                    // to (14,17) and leaves the end point alone.
                    switch (ctl.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + offset.X, drawRectStartPoint.Y + offset.Y);
                            break;

                        case PointControlPosionEnum.TopMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + offset.Y);
                            break;

                        case PointControlPosionEnum.RightTopCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + offset.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X + offset.X, drawRectEndPoint.Y);
                            break;

                        case PointControlPosionEnum.RightMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + offset.X, drawRectEndPoint.Y);
                            break;

                        case PointControlPosionEnum.RightBottomCorner:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + offset.X, drawRectEndPoint.Y + offset.Y);
                            break;

                        case PointControlPosionEnum.BottomMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + offset.Y);
                            break;

                        case PointControlPosionEnum.LeftBottomCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + offset.X, drawRectStartPoint.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + offset.Y);
                            break;

                        case PointControlPosionEnum.LeftMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + offset.X, drawRectStartPoint.Y);
                            break;
                    }

                    #endregion

                    // Rect built from two points is the smallest rectangle that contains both, so
                    // its width and height stay non-negative even if a handle is dragged past the
                    // opposite edge.
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    // The overlay is the original full-size geometry with the selection rectangle
                    // cut out, which leaves the dimmed area around a clear hole.
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                    // mainCanvas is placed at the start point and sized to the rectangle, so its
                    // local origin follows the start point, and children placed with InkCanvas
                    // Left and Top are relative to it.
                    mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                    mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                    mainCanvas.Width = drawRect.Rect.Width;
                    mainCanvas.Height = drawRect.Rect.Height;
                    double left = 0;
                    double top = 0;

                    #region 计算调整坐标系后图形的位置

                    // Only handles that move the start point also move the canvas origin, so only
                    // they need children shifted by the negative offset to stay fixed on screen.
                    // RightMiddle, RightBottomCorner and BottomMiddle leave the origin unchanged
                    // and have no case here. RightTopCorner only moves the origin vertically and
                    // LeftBottomCorner only horizontally, so each shifts children on that axis
                    // alone.
                    switch (ctl.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            // For example, an origin shift of (4,-3) turns an annotation Start of
                            // (30,40) into (26,43), so it keeps the same screen position.
                            foreach (var item in UserPaintObjects)
                            {
                                // Deleted entries, ink strokes, the selection rectangle and hidden
                                // objects are skipped here; strokes are moved separately through
                                // UpdateStrokesLocation below.
                                if (item.UserOperate != UserDrawOpreateType.USER_DELETE && !item.IsStroke && item.UserOperate != UserDrawOpreateType.SYSTEM_DRAW_SELECTRECT && item.IsVisivile)
                                {
                                    item.Start = new Point(item.Start.X - offset.X, item.Start.Y - offset.Y);
                                    item.End = new Point(item.End.X - offset.X, item.End.Y - offset.Y);
                                    // A Path without IsShowRect is moved by its own InkCanvas Left
                                    // and Top rather than by its Start and End, and continue skips
                                    // the placement below.
                                    if (item.VisualObject is Path && !item.IsShowRect)
                                    {
                                        var path = item.VisualObject as Path;
                                        if (path == null)
                                        {
                                            // This return ends the whole move handler, not just
                                            // this item.
                                            return;
                                        }
                                        left = (double)path.GetValue(InkCanvas.LeftProperty);
                                        top = (double)path.GetValue(InkCanvas.TopProperty);
                                        path.SetValue(InkCanvas.TopProperty, top - offset.Y);
                                        path.SetValue(InkCanvas.LeftProperty, left - offset.X);
                                        continue;
                                    }
                                    // The visual is placed at the smaller coordinate of Start and
                                    // End on each axis, so shapes drawn in any direction land
                                    // correctly. For example, Start (50,10) and End (20,30) give
                                    // left 20 and top 10.
                                    left = item.Start.X > item.End.X ? item.End.X : item.Start.X;
                                    top = item.Start.Y > item.End.Y ? item.End.Y : item.Start.Y;
                                    item.VisualObject.SetValue(InkCanvas.TopProperty, top);
                                    item.VisualObject.SetValue(InkCanvas.LeftProperty, left);
                                    // The ShowOrder element is moved together with its annotation.
                                    // For text it keeps its own position shifted by the offset,
                                    // and for other shapes it sits one unit inside the visual's
                                    // top-left corner.
                                    if (item.IsShowRect && item.ShowOrder!=null)
                                    {
                                        if (item.UserOperate == UserDrawOpreateType.USER_DRAW_TEXT || item.OriUserOperate == UserDrawOpreateType.USER_DRAW_TEXT)
                                        {
                                            left = (double)item.ShowOrder.GetValue(InkCanvas.LeftProperty);
                                            top = (double)item.ShowOrder.GetValue(InkCanvas.TopProperty);

                                            item.ShowOrder.SetValue(InkCanvas.TopProperty, top - offset.Y);
                                            item.ShowOrder.SetValue(InkCanvas.LeftProperty, left - offset.X);
                                        }
                                        else
                                        {
                                            // left and top here still hold the visual's top-left
                                            // computed just above, because the text branch did not
                                            // run.
                                            item.ShowOrder.SetValue(InkCanvas.TopProperty, top + 1);
                                            item.ShowOrder.SetValue(InkCanvas.LeftProperty, left + 1);
                                        }
                                    }
                                }
                            }
                            // Ink strokes are moved with the same X and Y offset components as the
                            // other annotations.
                            UpdateStrokesLocation(offset.X, offset.Y, false);

                            break;

                        // TopMiddle moves only the origin's Y, so annotations and strokes shift
                        // vertically only.
                        case PointControlPosionEnum.TopMiddle:
                            foreach (var item in UserPaintObjects)
                            {
                                if (item.UserOperate != UserDrawOpreateType.USER_DELETE && !item.IsStroke && item.UserOperate != UserDrawOpreateType.SYSTEM_DRAW_SELECTRECT && item.IsVisivile)
                                {
                                    item.Start = new Point(item.Start.X, item.Start.Y - offset.Y);
                                    item.End = new Point(item.End.X, item.End.Y - offset.Y);
                                    if (item.VisualObject is Path && !item.IsShowRect)
                                    {
                                        var path = item.VisualObject as Path;
                                        if (path == null)
                                        {
                                            return;
                                        }
                                        top = (double)path.GetValue(InkCanvas.TopProperty);
                                        path.SetValue(InkCanvas.TopProperty, top - offset.Y);
                                        continue;
                                    }
                                    left = item.Start.X > item.End.X ? item.End.X : item.Start.X;
                                    top = item.Start.Y > item.End.Y ? item.End.Y : item.Start.Y;
                                    item.VisualObject.SetValue(InkCanvas.TopProperty, top);
                                    item.VisualObject.SetValue(InkCanvas.LeftProperty, left);
                                    if (item.IsShowRect && item.ShowOrder != null)
                                    {
                                        if (item.UserOperate == UserDrawOpreateType.USER_DRAW_TEXT || item.OriUserOperate == UserDrawOpreateType.USER_DRAW_TEXT)
                                        {
                                            top = (double)item.ShowOrder.GetValue(InkCanvas.TopProperty);
                                            item.ShowOrder.SetValue(InkCanvas.TopProperty, top - offset.Y);
                                        }
                                        else
                                        {
                                            // The label is placed one unit inside the item's Start
                                            // point, which was shifted above.
                                            item.ShowOrder.SetValue(InkCanvas.TopProperty, item.Start.Y + 1);
                                            item.ShowOrder.SetValue(InkCanvas.LeftProperty, item.Start.X + 1);
                                        }
                                    }
                                }
                            }

                            // Strokes move only vertically, matching the origin change for this
                            // handle.
                            UpdateStrokesLocation(0, offset.Y, false);
                            break;

                        // RightTopCorner changes the start point's Y and the end point's X, so
                        // only the vertical component moves the origin and the children.
                        case PointControlPosionEnum.RightTopCorner:
                            foreach (var item in UserPaintObjects)
                            {
                                if (item.UserOperate != UserDrawOpreateType.USER_DELETE && !item.IsStroke && item.UserOperate != UserDrawOpreateType.SYSTEM_DRAW_SELECTRECT && item.IsVisivile)
                                {
                                    item.Start = new Point(item.Start.X, item.Start.Y - offset.Y);
                                    item.End = new Point(item.End.X, item.End.Y - offset.Y);

                                    if (item.VisualObject is Path && !item.IsShowRect)
                                    {
                                        var path = item.VisualObject as Path;
                                        if (path == null)
                                        {
                                            return;
                                        }
                                        top = (double)path.GetValue(InkCanvas.TopProperty);
                                        path.SetValue(InkCanvas.TopProperty, top - offset.Y);
                                        continue;
                                    }

                                    left = item.Start.X > item.End.X ? item.End.X : item.Start.X;
                                    top = item.Start.Y > item.End.Y ? item.End.Y : item.Start.Y;
                                    item.VisualObject.SetValue(InkCanvas.TopProperty, top);
                                    item.VisualObject.SetValue(InkCanvas.LeftProperty, left);
                                    if (item.IsShowRect && item.ShowOrder != null)
                                    {
                                        if (item.UserOperate == UserDrawOpreateType.USER_DRAW_TEXT || item.OriUserOperate == UserDrawOpreateType.USER_DRAW_TEXT)
                                        {
                                            top = (double)item.ShowOrder.GetValue(InkCanvas.TopProperty);
                                            item.ShowOrder.SetValue(InkCanvas.TopProperty, top - offset.Y);
                                        }
                                        else
                                        {
                                            item.ShowOrder.SetValue(InkCanvas.TopProperty, item.Start.Y + 1);
                                            item.ShowOrder.SetValue(InkCanvas.LeftProperty, item.Start.X + 1);
                                        }
                                    }
                                }
                            }
                            // Only the vertical offset is passed, because the horizontal change
                            // moves the right edge, not the origin.
                            UpdateStrokesLocation(0, offset.Y, false);

                            break;

                        // LeftBottomCorner changes the start point's X and the end point's Y, so
                        // only the horizontal component moves the origin and the children.
                        case PointControlPosionEnum.LeftBottomCorner:
                            foreach (var item in UserPaintObjects)
                            {
                                if (item.UserOperate != UserDrawOpreateType.USER_DELETE && !item.IsStroke && item.UserOperate != UserDrawOpreateType.SYSTEM_DRAW_SELECTRECT && item.IsVisivile)
                                {
                                    item.Start = new Point(item.Start.X - offset.X, item.Start.Y);
                                    item.End = new Point(item.End.X - offset.X, item.End.Y);
                                    if (item.VisualObject is Path && !item.IsShowRect)
                                    {
                                        var path = item.VisualObject as Path;
                                        if (path == null)
                                        {
                                            return;
                                        }
                                        left = (double)path.GetValue(InkCanvas.LeftProperty);
                                        path.SetValue(InkCanvas.LeftProperty, left - offset.X);
                                        continue;
                                    }
                                    left = item.Start.X > item.End.X ? item.End.X : item.Start.X;
                                    top = item.Start.Y > item.End.Y ? item.End.Y : item.Start.Y;
                                    item.VisualObject.SetValue(InkCanvas.TopProperty, top);
                                    item.VisualObject.SetValue(InkCanvas.LeftProperty, left);
                                    if (item.IsShowRect && item.ShowOrder != null)
                                    {
                                        if (item.UserOperate == UserDrawOpreateType.USER_DRAW_TEXT || item.OriUserOperate == UserDrawOpreateType.USER_DRAW_TEXT)
                                        {
                                            left = (double)item.ShowOrder.GetValue(InkCanvas.LeftProperty);
                                            item.ShowOrder.SetValue(InkCanvas.LeftProperty, left - offset.X);
                                        }
                                        else
                                        {
                                            item.ShowOrder.SetValue(InkCanvas.TopProperty, item.Start.Y + 1);
                                            item.ShowOrder.SetValue(InkCanvas.LeftProperty, item.Start.X + 1);
                                        }
                                    }
                                }
                            }

                            // Only the horizontal offset is passed, because the vertical change
                            // moves the bottom edge.
                            UpdateStrokesLocation(offset.X, 0, false);

                            break;

                        // LeftMiddle moves only the origin's X, and annotations and strokes shift
                        // horizontally to match.
                        case PointControlPosionEnum.LeftMiddle:
                            foreach (var item in UserPaintObjects)
                            {
                                if (item.UserOperate != UserDrawOpreateType.USER_DELETE && !item.IsStroke && item.UserOperate != UserDrawOpreateType.SYSTEM_DRAW_SELECTRECT && item.IsVisivile)
                                {
                                    item.Start = new Point(item.Start.X - offset.X, item.Start.Y);
                                    item.End = new Point(item.End.X - offset.X, item.End.Y);
                                    if (item.VisualObject is Path && !item.IsShowRect)
                                    {
                                        var path = item.VisualObject as Path;
                                        if (path == null)
                                        {
                                            return;
                                        }
                                        left = (double)path.GetValue(InkCanvas.LeftProperty);
                                        path.SetValue(InkCanvas.LeftProperty, left - offset.X);
                                        continue;
                                    }
                                    left = item.Start.X > item.End.X ? item.End.X : item.Start.X;
                                    top = item.Start.Y > item.End.Y ? item.End.Y : item.Start.Y;
                                    item.VisualObject.SetValue(InkCanvas.TopProperty, top);
                                    item.VisualObject.SetValue(InkCanvas.LeftProperty, left);
                                    if (item.IsShowRect && item.ShowOrder != null)
                                    {
                                        if (item.UserOperate == UserDrawOpreateType.USER_DRAW_TEXT || item.OriUserOperate == UserDrawOpreateType.USER_DRAW_TEXT)
                                        {
                                            left = (double)item.ShowOrder.GetValue(InkCanvas.LeftProperty);
                                            item.ShowOrder.SetValue(InkCanvas.LeftProperty, left - offset.X);
                                        }
                                        else
                                        {
                                            item.ShowOrder.SetValue(InkCanvas.TopProperty, item.Start.Y + 1);
                                            item.ShowOrder.SetValue(InkCanvas.LeftProperty, item.Start.X + 1);
                                        }
                                    }
                                }
                            }

                            UpdateStrokesLocation(offset.X, 0, false);

                            break;
                    }

                    #endregion
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #endregion

        #region Events

        #region 快捷键

        /// <summary>
        /// 键盘按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the mask window from anywhere, because the handler receives the
            // preview (tunnelling) key event before child controls do.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        #endregion

        #region TextBox Event

        /// <summary>
        /// TextBox TextChanged 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each text edit makes the box resize and stay inside the rectangle.
            if (sender is TextBox)
            {
                var txt = sender as TextBox;
                RefreshTextBox(txt);
            }
        }

        private void RefreshTextBox(TextBox textBox)
        {
            // The annotation entry is the first one whose visual has the same Name as the text
            // box; if none matches, the box is still resized but no model is updated.
            var o = UserPaintObjects.Where(v => v.VisualObject != null && v.VisualObject.Name == textBox.Name).FirstOrDefault();
            if (textBox == null)
            {
                return;
            }

            // The text is measured with line breaks removed, so formattedText.Height is one line's
            // height. The box width is that width plus 10, and its height is the line height times
            // the box's LineCount plus 10. For example, a 120-wide text with 16-high lines over 3
            // lines gives a width of 130 and a height of 58.
            var formattedText = new FormattedText(textBox.Text.Replace("\r\n", ""),
                System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch),
                textBox.FontSize, textBox.Foreground);

            textBox.Width = formattedText.WidthIncludingTrailingWhitespace + 10;
            textBox.Height = formattedText.Height * textBox.LineCount + 10;
            // The box's current position is read from InkCanvas attached properties, which are
            // relative to the selection canvas.
            var left = (double)textBox.GetValue(InkCanvas.LeftProperty);
            var top = (double)textBox.GetValue(InkCanvas.TopProperty);

            // A box that would overflow the right edge is pulled left until it fits and capped at
            // its current width, so longer text then grows it downward. For example, a rectangle
            // 300 wide with left 250 and ActualWidth 80 gives left 220. This check uses
            // ActualWidth from the last layout, not the Width just set.
            if (left + textBox.ActualWidth > drawRect.Rect.Width)
            {
                left = drawRect.Rect.Width - textBox.ActualWidth;
                textBox.MaxWidth = textBox.Width;
            }

            // A box that would overflow the bottom is pulled up until it fits and capped at its
            // current height. This check uses the Height just computed.
            if (top + textBox.Height > drawRect.Rect.Height)
            {
                top = drawRect.Rect.Height - textBox.Height;
                textBox.MaxHeight = textBox.Height;
            }

            textBox.SetValue(InkCanvas.TopProperty, top);
            textBox.SetValue(InkCanvas.LeftProperty, left);

            // The model's Start and End are updated to the adjusted box, so later resize drags
            // shift the text from its real position.
            if (o != null)
            {
                o.Start = new Point(left, top);
                o.End = new Point(o.Start.X + textBox.ActualWidth, o.Start.Y + textBox.ActualHeight);
            }
        }

        /// <summary>
        /// TextBox 失去焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // When a text box loses focus, its border is hidden and it becomes read-only, and the
            // window's drawing operation is reset to SYSTEM_DRAW_INIT.
            if (sender is TextBox)
            {
                var txt = sender as TextBox;

                if (txt == null)
                {
                    return;
                }

                txt.BorderBrush = new SolidColorBrush(Colors.Transparent);
                txt.BorderThickness = new Thickness(0);
                txt.IsReadOnly = true;

                UserOperate = UserDrawOpreateType.SYSTEM_DRAW_INIT;
            }
        }

        /// <summary>
        /// 双击触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a finished text box makes it editable again; the lost-focus handler
            // locks it again afterwards.
            var TextBox = sender as TextBox;

            if (TextBox == null)
            {
                return;
            }

            TextBox.IsReadOnly = false;
        }

        #endregion

        #region 底部菜单事件

        #region 调色板选择颜色

        /// <summary>
        /// 第一套配色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void color1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The fill palette sets the view model's SelectedColor and then recolours every
            // selected element on the drawing canvas that has a Name and a visible matching
            // annotation entry.
            if (sender is Border)
            {
                var border = sender as Border;

                maskViewModel.SelectedColor = border.Background as SolidColorBrush;

                foreach (UIElement item in mainCanvas.GetSelectedElements())
                {
                    var elemnt = item as FrameworkElement;
                    var itemName = elemnt.Name;

                    if (!string.IsNullOrEmpty(itemName))
                    {
                        // Elements are matched to annotations by Name, and only the first visible
                        // entry with that Name is used.
                        var source = UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == itemName && m.IsVisivile).FirstOrDefault();

                        if (source != null)
                        {
                            #region 如果是文本则修改文字
                            // Text annotations are recoloured in place, fill and stroke together,
                            // and no history entry is added.
                            if (source.UserOperate == UserDrawOpreateType.USER_DRAW_TEXT || source.OriUserOperate == UserDrawOpreateType.USER_DRAW_TEXT)
                            {
                                source.Brush = maskViewModel.SelectedColor;
                                var text = source.VisualObject as Path;
                                text.Fill = maskViewModel.SelectedColor;
                                text.Stroke = text.Fill;
                                continue;
                            }

                            #endregion

                            #region 矩形 修改底色

                            // Rectangles and the selection rectangle are recoloured through a
                            // copied model marked USER_HISTORY_MODIFY, which is added to
                            // UserPaintObjects. The list therefore keeps a record of the change,
                            // while the live visual is changed directly.
                            switch (source.UserOperate)
                            {
                                case UserDrawOpreateType.USER_DRAW_RECTANGLE:
                                case UserDrawOpreateType.SYSTEM_DRAW_SELECTRECT:
                                    var rect = source.VisualObject as System.Windows.Shapes.Rectangle;

                                    if (rect != null)
                                    {
                                        var newModel = source.CopyModel() as VisualObjectModel;

                                        newModel.UserHistoryOperate = UserHistoryOperateEnum.USER_HISTORY_MODIFY;
                                        newModel.Brush = maskViewModel.SelectedColor;
                                        // Opacity is 1 in the temp model, 0.7 for an annotation
                                        // with IsShowRect, and 0.95 otherwise.
                                        rect.Opacity = maskViewModel.IsTempModel ? 1 : newModel.IsShowRect ? 0.7 : 0.95;
                                        rect.Fill = newModel.Brush;
                                        rect.Stroke = newModel.Brush;
                                        UserPaintObjects.Add(newModel);
                                    }

                                    break;
                            }
                            #endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 第二套配色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void color2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The pen palette sets SelectPenColor and refreshes the drawing attributes, so new ink
            // uses it, before it recolours the current selection.
            if (sender is Border)
            {
                var border = sender as Border;
                maskViewModel.SelectPenColor = border.Background as SolidColorBrush;

                SetDrawingAttributes();

                foreach (UIElement item in mainCanvas.GetSelectedElements())
                {
                    var elemnt = item as FrameworkElement;
                    var itemName = elemnt.Name;

                    if (!string.IsNullOrEmpty(itemName))
                    {
                        var source = UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == itemName && m.IsVisivile).FirstOrDefault();
                        if (source != null)
                        {
                            #region 水彩笔&Text  下划线修改颜色 文本修改颜色
                            // Selected text is recoloured with SelectedColor, the fill palette's
                            // value, not the pen colour just chosen, and no history entry is
                            // added.
                            if (source.UserOperate == UserDrawOpreateType.USER_DRAW_TEXT || source.OriUserOperate == UserDrawOpreateType.USER_DRAW_TEXT)
                            {
                                source.Brush = maskViewModel.SelectedColor;
                                var text = source.VisualObject as Path;
                                text.Fill = maskViewModel.SelectedColor;
                                text.Stroke = text.Fill;
                                continue;
                            }

                            switch (source.UserOperate)
                            {
                                // Pencil and curve shapes change only their stroke, with a copied
                                // model marked as a modification added to the list.
                                case UserDrawOpreateType.USER_DRAW_PENCIL:
                                case UserDrawOpreateType.SHAPECURVE:
                                    var shap = source.VisualObject as System.Windows.Shapes.Shape;

                                    if (shap != null)
                                    {
                                        var newModel = source.CopyModel() as VisualObjectModel;

                                        newModel.UserHistoryOperate = UserHistoryOperateEnum.USER_HISTORY_MODIFY;
                                        newModel.Brush = maskViewModel.SelectPenColor;
                                        shap.Stroke = newModel.Brush;
                                        UserPaintObjects.Add(newModel);
                                    }

                                    break;

                                // Squiggly, strikethrough and dotted-line annotations are drawn as
                                // paths, so both stroke and fill are changed. A modification copy
                                // of the model is added, as for the other shapes.
                                case UserDrawOpreateType.USER_DRAW_SQUIGGLY:
                                case UserDrawOpreateType.USER_DRAW_STRIKETHROUGH:
                                case UserDrawOpreateType.USER_DRAW_DOTTEDLINE:
                                    var path = source.VisualObject as Path;

                                    if (path != null)
                                    {
                                        var newPathModel = source.CopyModel() as VisualObjectModel;

                                        newPathModel.UserHistoryOperate = UserHistoryOperateEnum.USER_HISTORY_MODIFY;
                                        newPathModel.Brush = maskViewModel.SelectPenColor;
                                        path.Stroke = newPathModel.Brush;
                                        path.Fill = newPathModel.Brush;
                                        UserPaintObjects.Add(newPathModel);
                                    }

                                    break;
                            }
                            #endregion
                        }
                    }
                }
            }
        }

        #endregion

        #region 底部菜单按钮

        /// <summary>
        /// 黑板擦
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_MoHu_Click(object sender, RoutedEventArgs e)
        {
            // This switches to rectangle drawing with the ink editing mode set to None, after
            // clearing isClearBg.
            isClearBg = false;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.USER_DRAW_RECTANGLE, InkCanvasEditingMode.None, true);
        }

        /// <summary>
        /// 底部菜单的选择事件，用于重置画笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SelectColor7LineStyle_Click(object sender, RoutedEventArgs e)
        {
            // This applies the current operation and editing mode again without changing them,
            // which resets the pen after a colour or line-style choice.
            SetModel(false, false, Cursors.Arrow, UserOperate, userEditingMode, true);
        }

        /// <summary>
        /// 添加文本事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Text_Click(object sender, RoutedEventArgs e)
        {
            // Text mode is only entered when the text toggle is checked. The selection operation
            // is then reset using whatever UserOperate holds after SetModel runs.
            if (maskViewModel.IsTextChecked)
            {
                SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.USER_ADD_TEXT, InkCanvasEditingMode.None, false);
                ReSetSelectOperate(UserOperate);
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
