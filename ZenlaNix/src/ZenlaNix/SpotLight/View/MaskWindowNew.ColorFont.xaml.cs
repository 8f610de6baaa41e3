/*
 * These are event handlers for the mask window that change the fill, font and pen colors, the font
 * family and the font size, using screen color picker dialogs, color swatches and combo boxes.
 * Each handler first writes the new value into the shared view model. It then finds the first
 * paint object that is selected and not removed, calls AddHistory on it, and copies the value onto
 * it and onto its WPF element (Path, Rectangle, TextBox or Shape). A helper fades an item's
 * opacity with a storyboard stored by item ID. Two handlers switch the drawing mode.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using SELMELIO.Controls.Adorners;
using SELMELIO.Controls.CustomControl;

using SELMELIO.Enums;

using ZenlaNix.SpotLight.UserControls;
using ZenlaNix.SpotLight.ViewModel;

using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;



namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew
    {
        #region 聚光灯/手电筒/整体背景

        private void btn_color_Click(object sender, RoutedEventArgs e)
        {
            // The current fill brush must be a SolidColorBrush or the cast throws. Its color is
            // turned into a "#AARRGGBB" string so the picker opens on that color.
            string color = ((SolidColorBrush)maskViewModel.SelectedColor).Color.ToString();
            var picker = new SELMELIO.Windows.ScreenColorPicker.ScreenColorPickerDialog();
            picker.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
            // Cancelling the dialog (false or null) leaves the view model and the selected item
            // unchanged.
            if (picker.ShowDialog() != true)
                return;
            maskViewModel.SelectedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(picker.SelectedColorHex));
            // Fill and stroke share one brush, so a lasso or rectangle gets the same color inside
            // and on its outline.
            maskViewModel.StrokeBrush = maskViewModel.SelectedColor;

            // Only the first matching object is changed, even when several are selected.
            var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (item == null) return;
            // AddHistory is called before any brush changes, so it still sees the old values.
            item.AddHistory();

            item.Brush = maskViewModel.SelectedColor;
            item.StrokeBrush = maskViewModel.StrokeBrush;

            // If either the current or the original operate type is lasso, Content is treated as a
            // Path.
            if (item.UserOperate == UserDrawOpreateType.DrawRect_Lasso || item.OriUserOperate == UserDrawOpreateType.DrawRect_Lasso)
            {
                var path = (item.Content as System.Windows.Shapes.Path);
                path.Fill = maskViewModel.SelectedColor;
                path.Stroke = maskViewModel.StrokeBrush;
            }
            else if(item.Content is Rectangle)
            {
                var path = (item.Content as Rectangle);
                path.Fill = maskViewModel.SelectedColor;
                path.Stroke = maskViewModel.StrokeBrush;
            }
        }

        private void color1_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                Border borderNode = sender as Border;
                // If the swatch background is not a SolidColorBrush, the as-cast stores null as
                // the font color.
                maskViewModel.SelectedFontColor = borderNode.Background as SolidColorBrush;
                var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
                if (item == null) return;
                item.AddHistory();
                item.Brush = maskViewModel.SelectedFontColor;
                item.StrokeBrush = maskViewModel.StrokeBrush;
                var textBox = (item.Content as TextBox);
                // Objects that are not text keep the new Brush, but no element is recolored.
                if (textBox == null) return;
                textBox.Foreground = item.Brush;
            }
        }

        private void btn_color2_Click(object sender, RoutedEventArgs e)
        {
            string color = string.Empty;
            if (string.IsNullOrEmpty(color))
            {
                color = ((SolidColorBrush)maskViewModel.SelectedFontColor).Color.ToString();
            }

            var picker = new SELMELIO.Windows.ScreenColorPicker.ScreenColorPickerDialog();
            picker.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
            if (picker.ShowDialog() != true)
                return;
            // This takes picker.SelectedColor directly, whereas the fill handler parses
            // SelectedColorHex.
            maskViewModel.SelectedFontColor = new SolidColorBrush(picker.SelectedColor);

            var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (item == null) return;
            item.AddHistory();

            item.Brush = maskViewModel.SelectedFontColor;
            item.StrokeBrush = maskViewModel.StrokeBrush;
            var textBox = (item.Content as TextBox);
            if (textBox == null) return;
            textBox.Foreground = item.Brush;
        }
        /// <summary>
        /// 画笔颜色选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_color3_Click(object sender, RoutedEventArgs e)
        {
            string color = string.Empty;

            if (string.IsNullOrEmpty(color))
            {
                color = (maskViewModel.SelectPenColor as SolidColorBrush).Color.ToString();
            }

            var picker = new SELMELIO.Windows.ScreenColorPicker.ScreenColorPickerDialog();
            picker.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
            if (picker.ShowDialog() != true)
                return;
            maskViewModel.SelectPenColor = new SolidColorBrush(picker.SelectedColor);
            // The pen color also becomes the stroke brush. SetDrawingAttributes then runs so that
            // new ink uses it.
            maskViewModel.StrokeBrush = maskViewModel.SelectPenColor;
            SetDrawingAttributes();

            // The lasso condition leaves out an object only when both UserOperate and
            // OriUserOperate are DrawRect_Lasso.
            var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved && (m.UserOperate != UserDrawOpreateType.DrawRect_Lasso || m.OriUserOperate != UserDrawOpreateType.DrawRect_Lasso)).FirstOrDefault();

            //颜色改变
            if (item == null) return;
            var shape = item.Content as Shape;
            // Content that is not a Shape, such as a text box, returns before history is recorded.
            if (!(shape is Shape)) return;
            item.AddHistory();

            item.Brush = maskViewModel.SelectPenColor;
            item.StrokeBrush = maskViewModel.StrokeBrush;

            var shapeNode = item.Content as Shape;
            if (shapeNode == null) return;
            // For no-mask ellipses and rectangles, the fill is replaced by the window resource
            // "ParentMainBackgroundMove", so only the outline takes the pen color. For arrows and
            // lines, the fill is set to the stroke color, so filled parts such as arrow heads
            // match. Other operate types update the item's brushes but leave the shape alone.
            switch (item.UserOperate)
            {
                case UserDrawOpreateType.DrawNoMask_Ellipse:
                case UserDrawOpreateType.DrawNoMask_Rect:
                    item.Brush = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                    shapeNode.Stroke = item.StrokeBrush;
                    shapeNode.Fill = item.Brush;
                    break;
                case UserDrawOpreateType.DrawNoMask_Arrow:
                case UserDrawOpreateType.DrawNoMask_Line:
                case UserDrawOpreateType.DrawNoMask_FreeLine:
                    shapeNode.Stroke = item.StrokeBrush;
                    shapeNode.Fill = item.StrokeBrush;
                    break;
            }
        }

        private void cb_FontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If the selected item is not a FontFamily, TextFamily becomes null.
            maskViewModel.TextFamily = cb_FontName.SelectedItem as FontFamily;
            var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (item == null) return;
            item.AddHistory();
            item.TextFamily = maskViewModel.TextFamily;
            var textBox = (item.Content as TextBox);
            if (textBox == null) return;
            textBox.FontFamily = item.TextFamily;
        }

        private void cb_FontName_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting SelectedItem to a different value raises SelectionChanged, which also
            // applies the family to any selected object.
            cb_FontName.SelectedItem = maskViewModel.TextFamily;
        }

        private void cmb_fontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This is an unboxing cast, so the combo items must be boxed doubles or it throws.
            maskViewModel.FontSize = (double)cmb_fontSize.SelectedItem;
            var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (item == null) return;
            item.AddHistory();
            item.TextSize = maskViewModel.FontSize;
            var textBox = (item.Content as TextBox);
            if (textBox == null) return;
            textBox.FontSize = item.TextSize;
            // RefreshTextBox runs only after the new font size is on the text box.
            RefreshTextBox(textBox);
        }

        internal void ShowStoryStart(InkCanvasChildItem element, double fromValue = 1)
        {
            // Dispatcher.Invoke runs the body synchronously on the window's UI thread, so callers
            // on other threads can start the fade.
            Dispatcher.Invoke(new Action(() =>
            {
                if (element == null) return;
                // The fade runs from fromValue (default 1) down to 0 over two seconds.
                var da = new DoubleAnimation(fromValue,
                      0, new Duration(TimeSpan.FromSeconds(2)));
                da.AutoReverse = false;
                da.EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut };
                // HoldEnd keeps opacity at 0 after the animation ends, rather than returning to
                // the base value.
                da.FillBehavior = FillBehavior.HoldEnd;
                Storyboard storyboard = new Storyboard();
                storyboard.Children.Add(da);
                // With 2 seconds, the first 0.4 s accelerate and the last 0.2 s decelerate. This
                // applies on top of the cubic ease-out.
                storyboard.AccelerationRatio = 0.2;//加速
                storyboard.DecelerationRatio = 0.1;//减速
                Storyboard.SetTarget(da, element);
                Storyboard.SetTargetProperty(da, new PropertyPath(UIElement.OpacityProperty));
                //动画开始
                storyDic.TryAdd(element.ID, storyboard);
                storyboard.Begin();
            }));
        }

        #endregion



        private void IconVerticalTextRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Text box mode uses an arrow cursor and no ink editing.
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DrawTextBox, InkCanvasEditingMode.None, false);
        }

        private void btn_DrawFreelineStyle_Click(object sender, RoutedEventArgs e)
        {
            // Drawing attributes are set before ink mode starts, so the first strokes use the
            // current pen settings.
            SetDrawingAttributes();
            userEditingMode = InkCanvasEditingMode.Ink;
            SetModel(false, false, Cursors.Pen, UserDrawOpreateType.DrawFreeLineNoMask, InkCanvasEditingMode.Ink, true);
        }

    }
}
