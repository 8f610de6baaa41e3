/*
 * Handles playback and editing for the annotation items in UserPaintObjects on the spotlight
 * window. The Play button reveals items one at a time by their Order value. It keeps its position
 * in the shared indexPlay counter, where -1 means not started, and stores running storyboards in
 * storyDic. In temp mode each click animates the next item. Otherwise PlayShowModel and
 * PlayShowModelBack step forward and back, and RefreshElementPosition scrolls a long captured
 * image so the current item is on screen. The other handlers change the selected item's line
 * width, colours or position, delete it, or copy a screen region into a bitmap; most edits call
 * AddHistory on the item first.
 */
using SELMELIO.Controls;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using ZenlaNix.SpotLight.ViewModel;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SELMELIO.Controls.Adorners;
using System.Windows.Media.Animation;
using System.Timers;
using System.Windows.Interactivity;
using SELMELIO.Windows.View;
using SELMELIO.Logs;
using ZenlaNix.SpotLight.UserControls;
using SELMELIO.DataAnalytics;

namespace ZenlaNix.SpotLight.View
{
    public partial class SpotLightWindowNew
    {
        /// <summary>
        /// 截屏画板
        /// return操作后，使用
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap CopyBitmapFromScreenSnapshot(Rect region)
        {
            // An empty region yields null. Otherwise the capture rectangle comes from
            // drawRectStartPoint and drawRectEndPoint, converted to screen coordinates.
            if (region.IsEmpty)
            {
                return null;
            }
            var pstart = rootCanvas.PointToScreen(drawRectStartPoint);
            var pend = rootCanvas.PointToScreen(drawRectEndPoint);
            // The origin is the start point and the size is the absolute difference of the two
            // points. For example, start (100,50) and end (400,250) give a 300x200 rectangle at
            // (100,50).
            var region1 = new System.Drawing.Rectangle((int)pstart.X, (int)pstart.Y, (int)Math.Abs(pend.X - pstart.X), (int)Math.Abs(pend.Y - pstart.Y));
            // The bitmap is returned without being disposed, so the caller owns it and must
            // dispose it.
            var bitmap = new System.Drawing.Bitmap(region1.Width, region1.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                // Clearing to transparent sets a defined background; the SourceCopy copy then
                // overwrites every pixel of the rectangle with the screen pixels.
                g.Clear(System.Drawing.Color.Transparent);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.CopyFromScreen((int)pstart.X, (int)pstart.Y, 0, 0, region1.Size, System.Drawing.CopyPixelOperation.SourceCopy);

            }
            return bitmap;
        }

        /// <summary>
        /// 启动动画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Play_Click(object sender, RoutedEventArgs e)
        {

            // Temp mode animates items directly here; every other mode goes through PlayShowModel.
            if (maskViewModel.IsTempModel)
            {
                // Counts the items that take part in playback: shown and not removed. indexPlay is
                // compared against this count to detect the end.
                int totalRow = this.UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v != null).Count();
                // A click after the last item resets playback. It stops and forgets every
                // storyboard, restores full opacity and the order badge on each item, and sets
                // indexPlay back to -1 so the next click starts again from Order 1.
                if (indexPlay >= totalRow) // 播放完毕
                {
                    foreach (var k in this.storyDic.Keys) // 恢复可见
                    {
                        var storyBoard = storyDic[k];
                        storyBoard?.Stop();

                    }
                    storyDic.Clear();
                    foreach (var v in this.UserPaintObjects)
                    {
                        if (v != null && !v.IsRemoved && v.IsShowRect)
                        {
                            v.SetValue(OpacityProperty, 1.0);
                            v.OrderVisibility = Visibility.Visible;
                        }
                    }
                    indexPlay = -1;

                    return;
                }
                else
                {
                    // The counter moves from -1 to 1 on the first click, then 2, 3 and so on. With
                    // three items, clicks reveal Orders 1, 2 and 3, and the fourth click takes the
                    // reset branch above.
                    indexPlay = (indexPlay == -1) ? 1 : indexPlay + 1;
                }
                // Dispatcher.Invoke runs the lookup synchronously on the UI thread before the
                // handler returns.
                Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var v in this.UserPaintObjects)
                    {
                        // Only the first item whose Order equals indexPlay is animated, because of
                        // the break. Orders are matched as 1-based step numbers.
                        if (v != null && !v.IsRemoved && v.IsShowRect && v.Order == indexPlay)
                        {
                            // Hides the item's order badge while its show animation runs; the
                            // reset branch makes it visible again.
                            v.OrderVisibility = Visibility.Collapsed;
                            ShowStoryStart(v, 1);
                            break;
                        }
                    }
                }));
            }
            else
            {

                // The remaining-step count returned by PlayShowModel is not used by the button.
                PlayShowModel();
            }
        }

        /// <summary>
        /// 一帧一帧播放
        /// </summary>
        /// <returns></returns>
        private int PlayShowModel()
        {
            // Returns 0 in temp mode so this path never competes with the temp-mode logic in
            // btn_Play_Click.
            if (maskViewModel.IsTempModel)
            {
                return 0;
            }
            // Unlike temp mode, items with Order -1 are left out of the count, so they never form
            // a playback step.
            int totalRow = this.UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1 && v != null).Count();
            if (totalRow == 0)
            {
                return 0;
            }
            if (indexPlay >= totalRow) // 播放完毕
            {
                foreach (var k in this.storyDic.Keys) // 恢复可见
                {
                    var storyBoard = storyDic[k];
                    storyBoard?.Stop();

                }
                storyDic.Clear();
                foreach (var v in this.UserPaintObjects)
                {
                    if (v != null && !v.IsRemoved && v.IsShowRect)
                    {
                        // At the end of playback, items return to full opacity in show mode and to
                        // 0.7 opacity otherwise.
                        v.SetValue(OpacityProperty, maskViewModel.IsShowMode ? 1.0 : 0.7);
                    }
                }
                indexPlay = -1;
                return 0;
            }
            else
            {
                indexPlay = (indexPlay == -1) ? 1 : indexPlay + 1;
            }
            Dispatcher.Invoke(new Action(() =>
            {
                // Before animating, the matching item is scrolled into view on long images, so the
                // animation plays where the user can see it.
                if (!maskViewModel.IsTempModel)
                    foreach (var v in this.UserPaintObjects)
                    {
                        if (v != null && v.IsShowRect && !v.IsRemoved && v.Order == indexPlay)
                        {
                            this.RefreshElementPosition(v);
                            ShowStoryStart(v, 1);
                            break;
                        }
                    }
            }));

            // Returns the number of steps still left. With totalRow 3, the first step returns 2
            // and the third returns 0; the reset branch also returns 0.
            return totalRow - indexPlay;
        }

        private void RefreshElementPosition(InkCanvasChildItem v)
        {
            // Scrolling only applies to long-shot captures shown in show mode; in every other case
            // the method does nothing.
            if (isLongShoot)
            {
                if (!maskViewModel.IsShowMode)
                {
                    return;
                }

                // M22 is the vertical scale from device pixels to WPF units. It is used to measure
                // the item's height and top on screen.
                var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);
                var topLeft = v.PointToScreen(new Point(0, 0));
                var bottomLeft = v.PointToScreen(new Point(0, v.ActualHeight * matrix.M22));
                // Scrolls only when the item's top or bottom lies outside the open range (0,
                // work-area height), that is, when the item is partly or fully off screen.
                if (!(0 < topLeft.Y) || !(topLeft.Y < SystemParameters.WorkArea.Height) ||
                    !(bottomLeft.Y > 0) || !(bottomLeft.Y < SystemParameters.WorkArea.Height))
                {
                    // An item at least as tall as the work area cannot be centred, so the canvas
                    // is moved to put the item's Start.Y at the top.
                    if (bottomLeft.Y - topLeft.Y >= SystemParameters.WorkArea.Height)
                    {
                        mainCanvas.SetValue(Canvas.TopProperty, -v.Start.Y);
                        // The background grid is moved by the same amount as mainCanvas so the two
                        // layers stay aligned.
                        backgroundGrid.SetValue(Canvas.TopProperty, -v.Start.Y);
                    }
                    else
                    {
                        // hText first holds the top margin that would centre the item, then how
                        // far the item's top is from that margin. Example: work area 1000, item
                        // 200 tall, margin 400; an item top at 1300 with M22 of 1 gives 900, and a
                        // previous Top of -500 becomes -1400, which puts the item's top at 400.
                        var hText = (SystemParameters.WorkArea.Height - v.ActualHeight) / 2;
                        hText = topLeft.Y * matrix.M22 - hText;
                        var prevTopProperty = (double)mainCanvas.GetValue(Canvas.TopProperty);
                        var calcHText = prevTopProperty - hText;
                        mainCanvas.SetValue(Canvas.TopProperty, calcHText);
                        backgroundGrid.SetValue(Canvas.TopProperty, calcHText);
                    }
                    var topH = (double)mainCanvas.GetValue(Canvas.TopProperty);
                    // The handler is detached while the scrollbar is set from code, so
                    // longImageScrollBar_ValueChanged does not move the canvas a second time. The
                    // value is the scrolled fraction: a Top of -1400 over a height of 7000 gives
                    // 0.2.
                    longImageScrollBar.ValueChanged -= longImageScrollBar_ValueChanged;
                    longImageScrollBar.Value = -topH / longImageHeight;
                    longImageScrollBar.ValueChanged += longImageScrollBar_ValueChanged;
                }
            }
        }

        /// <summary>
        /// 一帧一帧播放
        /// </summary>
        /// <returns></returns>
        private int PlayShowModelBack()
        {
            if (maskViewModel.IsTempModel)
            {
                return 0;
            }
            int totalRow = this.UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1 && v != null).Count();
            // Stepping back needs a step already played. An indexPlay of 0 or -1, the not-started
            // state, returns 0 and changes nothing.
            if (totalRow == 0 || indexPlay <= 0)
            {
                return 0;
            }

            Dispatcher.Invoke(new Action(() =>
            {
                // Stops each running storyboard and hides its item. Items are matched to storyDic
                // keys by ID, and opacity 0 is used rather than collapsing the item.
                foreach (var k in this.storyDic.Keys)  // 恢复可见
                {
                    var storyBoard = storyDic[k];
                    storyBoard?.Stop();
                    var element = this.UserPaintObjects.Where(el => el != null && el.ID == k).FirstOrDefault(); //恢复可见
                    if (element != null)
                    {
                        element.SetValue(OpacityProperty, 0.0);
                    }

                }
                storyDic.Clear();
                if (!maskViewModel.IsTempModel)
                    foreach (var v in UserPaintObjects)
                    {
                        // The item at the current step is shown static, not animated, at show-mode
                        // or 0.7 opacity, and scrolled into view first.
                        if (v != null && v.IsShowRect && !v.IsRemoved && v.Order == indexPlay)
                        {
                            RefreshElementPosition(v);
                            v.SetValue(OpacityProperty, maskViewModel.IsShowMode ? 1.0 : 0.7);
                            v.Visibility = Visibility.Visible;//恢复可见

                            break;
                        }
                    }
            }));
            // Decrementing after the UI update means the next forward click replays the same
            // Order. From indexPlay 2, this shows Order 2, sets indexPlay to 1, and returns
            // totalRow - 1.
            indexPlay--;
            return totalRow - indexPlay;
        }

        /// <summary>
        /// 显示还原按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_operate_Click(object sender, RoutedEventArgs e)
        {
            // When the view is scaled in temp mode, the operate button is unchecked and playback
            // advances one step instead of changing the tool.
            if (isScaled && maskViewModel.IsTempModel)
            {
                maskViewModel.IsOperateChecked = false;
                btn_Play_Click(sender, e);
                return;
            }   
            // In other cases the MoHu handler runs with null arguments, then the selection is
            // reset to the current UserOperate.
            this.btn_MoHu_Click(null, null);

            ReSetSelectOperate(UserOperate, null);
        }

        private void slider_LineWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The new width is applied to the drawing attributes first, so new strokes use it even
            // when no item is selected.
            this.SetDrawingAttributes();

            // Only the first selected, non-removed item is updated.
            var selected = UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (selected != null)
            {
                // Text and colour items have no line width, so they are left untouched.
                if (selected.UserOperate == UserDrawOpreateType.Text
                || selected.UserOperate == UserDrawOpreateType.EditText
                || selected.UserOperate == UserDrawOpreateType.Color)
                {
                    return;
                }
                // History is recorded only when the content is not a Path; Path content changes
                // width without an undo entry.
                if (!(selected.Content != null && selected.Content is System.Windows.Shapes.Path))
                {
                    selected.AddHistory();
                }
                // Stores the width on the item and also applies it to the Shape, if the content is
                // one, so the change shows at once.
                selected.LineWidth = maskViewModel.LineWidth;
                var shape = selected.Content as Shape;
                if (shape != null)
                {
                    shape.StrokeThickness = maskViewModel.LineWidth;
                }
            }
        }

        private void toolBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void AddEditMenu(InkCanvasChildItem visualObjectModel)
        {
            // 创建一个 ContextMenu
            ContextMenu contextMenu = new ContextMenu();
            // 创建一个 MenuItem
            MenuItem menuItem = new MenuItem();
            // 设置 MenuItem 的 Header
            menuItem.Header = "编辑";
            // The DataContext carries the item to MenuItem_Click, which has no other link back to
            // it.
            menuItem.DataContext = visualObjectModel;
            // 添加一个点击事件处理程序
            menuItem.Click += MenuItem_Click;
            contextMenu.Items.Add(menuItem);
            // Replaces any context menu the item already had.
            visualObjectModel.ContextMenu = contextMenu;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var el = sender as MenuItem;
            if (el == null || el.DataContext == null)
            {
                return;
            }
            var m = el.DataContext as InkCanvasChildItem;
            // Only text items react. Making the text box hit-testable and writable lets the user
            // type into it directly.
            if (m != null && m.Content != null && m.Content is TextBox)
            {
                // 添加编辑文字
                var textBox = m.Content as TextBox;
                if (textBox == null) { return; }
                textBox.IsHitTestVisible = true;
                textBox.IsReadOnly = false;
            }
 
        }

        /// <summary>
        /// 键盘弹出后，快捷键无法使用，添加快捷键功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While a text box is editable, keys go straight through so arrows and Delete edit
            // text instead of moving or deleting the item.
            var tb = e.OriginalSource as TextBox;
            if (tb != null && !tb.IsReadOnly)
            {
                return;
            }

            // Insert switches a focused read-only text box into editing mode and does nothing
            // else.
            if (e.Key == Key.Insert)
            {
                if (tb != null)
                {
                    tb.IsReadOnly = false;
                }
                return;
            }

            // Right and Down move by +moveStepLength, Left and Up by the negative step. The move
            // type codes are 0 left, 1 up, 2 right and 3 down.
            int step = this.moveStepLength;
            InkCanvasChildItem selectedInkCanvasItem;

            switch (e.Key)
            {
                case Key.Left:
                    {
                        // Marking the key handled stops the arrow keys from also moving focus or
                        // scrolling.
                        e.Handled = true;
                        step = 0 - this.moveStepLength;
                        AddMoveHistory(step, 0);
                        break;
                    }
                case Key.Up:
                    {
                        e.Handled = true;
                        step = 0 - this.moveStepLength;
                        AddMoveHistory(step, 1);
                        break;
                    }
                case Key.Right:
                    {
                        e.Handled = true;
                        this.AddMoveHistory(step, 2);
                        break;
                    }
                case Key.Down:
                    {
                        e.Handled = true;
                        this.AddMoveHistory(step, 3);
                        break;
                    }

                case Key.Delete:
                    {
                        e.Handled = true;

                        // Delete acts on the last selected, non-removed item. It marks the item
                        // removed and collapses it rather than taking it out of the collection,
                        // then passes its Order to ResetOrder.
                        selectedInkCanvasItem = this.UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).LastOrDefault();
                        if (selectedInkCanvasItem == null)
                        {
                            break;
                        }
                        selectedInkCanvasItem.IsRemoved = true;
                        selectedInkCanvasItem.AddHistory();
                        //手动去掉选中
                        selectedInkCanvasItem.IsUserSelected = false;
                        selectedInkCanvasItem.Visibility = Visibility.Collapsed;

                        this.ResetOrder(selectedInkCanvasItem.Order, true);
                        break;
                    }
            }
        }

        private void AddMoveHistory(int moveStep, int moveType)
        {
            // Uses the same last-selected rule as Delete; with nothing selected the key press only
            // sets Handled.
            var selectedInkCanvasItem = this.UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).LastOrDefault();
            if (selectedInkCanvasItem == null)
            {
                return;
            }
            // The snapshot is taken before any coordinate changes, so undo returns to the position
            // before the move.
            selectedInkCanvasItem.AddHistory();
            selectedInkCanvasItem.IsPagePointHasValue = false;
            switch (moveType)
            {
                // Types 0 and 2 are horizontal and share the same code; the sign of moveStep gives
                // the direction.
                case 0:
                case 2:
                    {
                        // Start and End shift together, so the item's size stays the same.
                        selectedInkCanvasItem.Start = new Point(selectedInkCanvasItem.Start.X + moveStep, selectedInkCanvasItem.Start.Y);
                        selectedInkCanvasItem.End = new Point(selectedInkCanvasItem.End.X + moveStep, selectedInkCanvasItem.End.Y);
                        if (selectedInkCanvasItem.UserOperate == UserDrawOpreateType.Polygon || selectedInkCanvasItem.OriUserOperate == UserDrawOpreateType.Polygon)
                        {
                            selectedInkCanvasItem.IsVisivile = true;
                            // Polygon vertices are stored separately in PagePoint, so each one is
                            // shifted as well and flagged as needing recalculation.
                            foreach (var p in selectedInkCanvasItem.PagePoint)
                            {
                                p.PointX = p.PointX + moveStep;
                                p.IsPagePointHasValue = false;

                            }
                            selectedInkCanvasItem.SetValue(InkCanvas.LeftProperty, selectedInkCanvasItem.Start.X);
                            selectedInkCanvasItem.SetValue(InkCanvas.TopProperty, selectedInkCanvasItem.Start.Y);
                        }
                        else if (selectedInkCanvasItem.UserOperate == UserDrawOpreateType.Text ||
                                 selectedInkCanvasItem.UserOperate == UserDrawOpreateType.HollowCircle ||
                                 selectedInkCanvasItem.UserOperate == UserDrawOpreateType.HollowRectangle ||
                                 selectedInkCanvasItem.UserOperate == UserDrawOpreateType.Draw ||
                                 selectedInkCanvasItem.UserOperate == UserDrawOpreateType.EditDraw
                                || selectedInkCanvasItem.UserOperate == UserDrawOpreateType.CutPolygon
)
                        {
                            //特殊处理
                            var n = (double)selectedInkCanvasItem.GetValue(InkCanvas.LeftProperty);
                            selectedInkCanvasItem.SetValue(InkCanvas.LeftProperty, n + moveStep);
                            return;
                        }

                        break;
                    }
                case 1:
                case 3:
                    {
                        // Types 1 and 3 do the same as the horizontal case, but on the Y axis and
                        // InkCanvas Top.
                        selectedInkCanvasItem.Start = new Point(selectedInkCanvasItem.Start.X, selectedInkCanvasItem.Start.Y + moveStep);
                        selectedInkCanvasItem.End = new Point(selectedInkCanvasItem.End.X, selectedInkCanvasItem.End.Y + moveStep);
                        if (selectedInkCanvasItem.UserOperate == UserDrawOpreateType.Polygon || selectedInkCanvasItem.OriUserOperate == UserDrawOpreateType.Polygon)
                        {
                            selectedInkCanvasItem.IsVisivile = true;
                            foreach (var p in selectedInkCanvasItem.PagePoint)
                            {
                                p.PointY = p.PointY + moveStep;
                                p.IsPagePointHasValue = false;
                            }
                            selectedInkCanvasItem.SetValue(InkCanvas.LeftProperty, selectedInkCanvasItem.Start.X);
                            selectedInkCanvasItem.SetValue(InkCanvas.TopProperty, selectedInkCanvasItem.Start.Y);
                        }
                        else if (selectedInkCanvasItem.UserOperate == UserDrawOpreateType.Text ||
                                 selectedInkCanvasItem.UserOperate == UserDrawOpreateType.HollowCircle ||
                                 selectedInkCanvasItem.UserOperate == UserDrawOpreateType.HollowRectangle
                                 || selectedInkCanvasItem.UserOperate == UserDrawOpreateType.Draw ||
                                 selectedInkCanvasItem.UserOperate == UserDrawOpreateType.EditDraw
                                || selectedInkCanvasItem.UserOperate == UserDrawOpreateType.CutPolygon
)
                        {
                            //特殊处理
                            var n = (double)selectedInkCanvasItem.GetValue(InkCanvas.TopProperty);
                            selectedInkCanvasItem.SetValue(InkCanvas.TopProperty, n + moveStep);
                            return;
                        }
                        break;
                    }
            }

            // Any other type is placed from its updated Start point.
            selectedInkCanvasItem.SetValue(InkCanvas.LeftProperty, selectedInkCanvasItem.Start.X);
            selectedInkCanvasItem.SetValue(InkCanvas.TopProperty, selectedInkCanvasItem.Start.Y);
        }


        private void btn_color_Click(object sender, RoutedEventArgs e)
        {
            // The current fill colour is passed to the picker as a hex string so the picker opens
            // on it.
            string hexColor = ((SolidColorBrush)maskViewModel.SelectedColor).Color.ToString();
            var dlg = new SELMELIO.Windows.ScreenColorPicker.ScreenColorPickerDialog();
            dlg.SelectedColor = (Color)ColorConverter.ConvertFromString(hexColor);
            // A cancelled dialog, or one that returns null, leaves every colour unchanged.
            if (!(dlg.ShowDialog() ?? false))
                return;
            // 屏幕取色
            maskViewModel.SelectedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(dlg.SelectedColorHex));
            // Fill and stroke take the same picked brush.
            maskViewModel.StrokeBrush = maskViewModel.SelectedColor;

            // Only the first selected item is recoloured. Polygons get their Path fill and stroke,
            // rectangles their Rectangle fill and stroke; other content only has the item's brush
            // properties updated.
            var item = this.UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (item != null)
            {
                item.AddHistory();
                item.Brush = maskViewModel.SelectedColor;
                item.StrokeBrush = maskViewModel.StrokeBrush;
                if (item.UserOperate == UserDrawOpreateType.Polygon || item.OriUserOperate == UserDrawOpreateType.Polygon)
                {
                    var p = item.Content as System.Windows.Shapes.Path;
                    p.Fill = maskViewModel.SelectedColor;
                    p.Stroke = maskViewModel.StrokeBrush;
                }
                else if (item.Content is Rectangle)
                {
                    var r = item.Content as Rectangle;
                    r.Fill = maskViewModel.SelectedColor;
                    r.Stroke = maskViewModel.StrokeBrush;
                }
            }
        }

        private void color1_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.Border)
            {
                var border = sender as System.Windows.Controls.Border;
                // The clicked swatch's background becomes the font colour for new and selected
                // text.
                maskViewModel.SelectedFontColor = border.Background as SolidColorBrush;

                var item = this.UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
                if (item != null)
                {
                    item.AddHistory();
                    item.Brush = maskViewModel.SelectedFontColor;
                    item.StrokeBrush = maskViewModel.StrokeBrush;
                    // Content that is not a TextBox keeps only the brush properties just set on
                    // the item.
                    var textBox = item.Content as TextBox;
                    if (textBox == null) { return; }
                    textBox.Foreground = item.Brush;
                }
            }
        }

        private void btn_color2_Click(object sender, RoutedEventArgs e)
        {
            string hexColor = "";
            if (string.IsNullOrEmpty(hexColor))
            {
                hexColor = ((SolidColorBrush)maskViewModel.SelectedFontColor).Color.ToString();
            }

            var dlg = new SELMELIO.Windows.ScreenColorPicker.ScreenColorPickerDialog();

            // The picker opens on the current font colour; unlike btn_color_Click, the result is
            // read from SelectedColor rather than a hex string.
            dlg.SelectedColor = (Color)ColorConverter.ConvertFromString(hexColor);
            if (!(dlg.ShowDialog() ?? false))
                return;

            //// 屏幕取色
            maskViewModel.SelectedFontColor = new SolidColorBrush(dlg.SelectedColor);
            var item = this.UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (item != null)
            {
                item.AddHistory();
                // The font colour is copied to the item and to the TextBox foreground when the
                // content is text.
                item.Brush = maskViewModel.SelectedFontColor;
                item.StrokeBrush = maskViewModel.StrokeBrush;
                var textBox = item.Content as TextBox;
                if (textBox == null) { return; }
                textBox.Foreground = item.Brush;

            }
        }

        private void btn_color3_Click(object sender, RoutedEventArgs e)
        {
            string hexColor = "";
            if (string.IsNullOrEmpty(hexColor))
            {
                // The pen colour is the one changed here; it also becomes the stroke brush for new
                // strokes.
                hexColor = ((SolidColorBrush)maskViewModel.SelectPenColor).Color.ToString();
            }

            var dlg = new SELMELIO.Windows.ScreenColorPicker.ScreenColorPickerDialog();

            dlg.SelectedColor = (Color)ColorConverter.ConvertFromString(hexColor);
            if (!(dlg.ShowDialog() ?? false))
                return;

            //// 屏幕取色
            maskViewModel.SelectPenColor = new SolidColorBrush(dlg.SelectedColor);
            maskViewModel.StrokeBrush = maskViewModel.SelectPenColor;
            // Reapplies drawing attributes so new ink uses the picked pen colour.
            this.SetDrawingAttributes();


            // Items whose current and original operate are both Polygon are skipped, and only
            // Shape content is recoloured.
            var item = this.UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved && !(m.UserOperate == UserDrawOpreateType.Polygon && m.OriUserOperate == UserDrawOpreateType.Polygon)).FirstOrDefault();
            if (item != null && item.Content is Shape)
            {
                item.AddHistory();
                item.Brush = maskViewModel.SelectPenColor;
                item.StrokeBrush = maskViewModel.StrokeBrush;

                var shape = item.Content as Shape;
                if (shape == null) { return; }
                // Tool items keep a fill from the window resource ParentMainBackgroundMove and
                // take the pen colour only as their stroke.
                if (item.UserOperate == UserDrawOpreateType.Tool || item.UserOperate == UserDrawOpreateType.EditTool)
                {
                    item.Brush = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;

                    shape.Stroke = item.StrokeBrush;
                    shape.Fill = item.Brush;
                }
                else if (item.UserOperate == UserDrawOpreateType.Text || item.UserOperate == UserDrawOpreateType.Draw || item.UserOperate == UserDrawOpreateType.EditDraw)
                {
                    shape.Stroke = item.StrokeBrush;
                    shape.Fill = item.StrokeBrush;
                }
            }
        }
    }
}
