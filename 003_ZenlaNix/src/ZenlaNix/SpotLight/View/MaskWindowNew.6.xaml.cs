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
            // Current colour is passed to the picker through its string form; SelectedColor must
            // be a SolidColorBrush or the cast throws.
            string color = ((SolidColorBrush)maskViewModel.SelectedColor).Color.ToString();
            var picker = new SELMELIO.Windows.ScreenColorPicker.ScreenColorPickerDialog();
            picker.SelectedColor = (Color)ColorConverter.ConvertFromString(color);
            if (picker.ShowDialog() != true)
                return;
            maskViewModel.SelectedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(picker.SelectedColorHex));
            maskViewModel.StrokeBrush = maskViewModel.SelectedColor;

            // Only the first selected, not-removed object is recoloured; history is recorded
            // before any change so undo restores the old colours.
            var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (item == null) return;
            item.AddHistory();

            item.Brush = maskViewModel.SelectedColor;
            item.StrokeBrush = maskViewModel.StrokeBrush;

            // Lasso shapes are Paths and are matched by current or original operation, so a lasso
            // converted to another operation still gets fill and stroke.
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
                // Swatch colour comes from the clicked border's background; a non-solid background
                // yields null.
                maskViewModel.SelectedFontColor = borderNode.Background as SolidColorBrush;
                var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
                if (item == null) return;
                item.AddHistory();
                item.Brush = maskViewModel.SelectedFontColor;
                item.StrokeBrush = maskViewModel.StrokeBrush;
                var textBox = (item.Content as TextBox);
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
            maskViewModel.StrokeBrush = maskViewModel.SelectPenColor;
            SetDrawingAttributes();

            // This excludes only items whose current and original operations are both lasso.
            var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved && (m.UserOperate != UserDrawOpreateType.DrawRect_Lasso || m.OriUserOperate != UserDrawOpreateType.DrawRect_Lasso)).FirstOrDefault();

            //颜色改变
            if (item == null) return;
            var shape = item.Content as Shape;
            // Non-shape content such as text boxes is skipped before history is recorded, so no
            // empty undo entry is added.
            if (!(shape is Shape)) return;
            item.AddHistory();

            item.Brush = maskViewModel.SelectPenColor;
            item.StrokeBrush = maskViewModel.StrokeBrush;

            var shapeNode = item.Content as Shape;
            if (shapeNode == null) return;
            switch (item.UserOperate)
            {
                case UserDrawOpreateType.DrawNoMask_Ellipse:
                case UserDrawOpreateType.DrawNoMask_Rect:
                    // Unmasked rectangles and ellipses keep the window's move background as fill;
                    // only their outline takes the pen colour.
                    item.Brush = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                    shapeNode.Stroke = item.StrokeBrush;
                    shapeNode.Fill = item.Brush;
                    break;
                case UserDrawOpreateType.DrawNoMask_Arrow:
                case UserDrawOpreateType.DrawNoMask_Line:
                case UserDrawOpreateType.DrawNoMask_FreeLine:
                    // Lines and arrows use the pen colour for fill too, so arrowheads match the
                    // shaft.
                    shapeNode.Stroke = item.StrokeBrush;
                    shapeNode.Fill = item.StrokeBrush;
                    break;
            }
        }

        private void cb_FontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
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
            cb_FontName.SelectedItem = maskViewModel.TextFamily;
        }

        private void cmb_fontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem must be a boxed double, or the unboxing cast throws.
            maskViewModel.FontSize = (double)cmb_fontSize.SelectedItem;
            var item = UserPaintObjects.Where(m => m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
            if (item == null) return;
            item.AddHistory();
            item.TextSize = maskViewModel.FontSize;
            var textBox = (item.Content as TextBox);
            if (textBox == null) return;
            textBox.FontSize = item.TextSize;
            // Text box is refreshed after the size change, so the new font size is applied.
            RefreshTextBox(textBox);
        }

        /// <summary>
        /// Fades the element's opacity from fromValue to 0 over 2 seconds and holds at 0; runs
        /// synchronously on the UI thread whatever thread calls it.
        /// </summary>
        internal void ShowStoryStart(InkCanvasChildItem element, double fromValue = 1)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (element == null) return;
                var da = new DoubleAnimation(fromValue,
                      0, new Duration(TimeSpan.FromSeconds(2)));
                da.AutoReverse = false;
                da.EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut };
                da.FillBehavior = FillBehavior.HoldEnd;
                Storyboard storyboard = new Storyboard();
                storyboard.Children.Add(da);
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
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DrawTextBox, InkCanvasEditingMode.None, false);
        }

        private void btn_DrawFreelineStyle_Click(object sender, RoutedEventArgs e)
        {
            SetDrawingAttributes();
            // Editing mode is stored before SetModel, which receives Ink directly as well.
            userEditingMode = InkCanvasEditingMode.Ink;
            SetModel(false, false, Cursors.Pen, UserDrawOpreateType.DrawFreeLineNoMask, InkCanvasEditingMode.Ink, true);
        }

        private void btn_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            // Toolbar, anchor points and user drawings are hidden before capture so only the
            // marked screen area ends up in the snapshot.
            toolBar.Visibility = Visibility.Hidden;
            ShowOrHidePointControl(Visibility.Collapsed);
            FillRectDataRoot fillRectData = new FillRectDataRoot();
            fillRectData.CourseId = courseId;
            var matrix = rootCanvas.GetTransformFromDevice();
            foreach (var item in UserPaintObjects)
            {
                if (item.IsVisivile && item != null)
                {
                    item.Visibility = Visibility.Hidden;
                }
            }
            // Ink is saved as base64 of the stroke stream before the canvas is cleared below; with
            // no strokes, Strokes is left unset.
            if (mainCanvas.Strokes.Count > 0)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    mainCanvas.Strokes.Save(stream);
                    // Rewind after Save, otherwise Read starts at the end and copies nothing.
                    stream.Position = 0;
                    byte[] bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, (int)stream.Length);
                    fillRectData.Strokes = Convert.ToBase64String(bytes);
                }
            }
            // Clearing runs even when there were no strokes, so the canvas is always empty for the
            // capture.
            mainCanvas.Strokes.Clear();
            this.UpdateLayout();
            this.mainCanvas.InvalidateVisual();

            // Runs off the UI thread so the wait does not block the dispatcher; the overlays
            // hidden and strokes cleared above need time to vanish from the screen before the
            // region is captured.
            Task.Factory.StartNew(() =>
            {
                // Half-second pause before capture so the hidden toolbar, anchor controls and
                // cleared ink are no longer painted when the screen is copied.
                System.Threading.Thread.Sleep(500);
                // Capture and clipboard work must return to the UI thread; Render priority queues
                // it with rendering work so the hidden state is drawn first.
                this.mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // No image file means a live screen region: it is captured, copied to the
                    // clipboard and written to a temp file; otherwise the loaded image and its
                    // stored size are used as-is.
                    if (string.IsNullOrEmpty(this.imageFilePath))
                    {
                        var bmp = this.CopyBitmapFromScreenSnapshot(this.drawRect.Rect);
                        try
                        {
                            System.Windows.Forms.Clipboard.Clear();
                            // The clipboard can be held by another process, so setting it is tried
                            // at most twice, stopping at the first success; failures are only
                            // logged.
                            for (int i = 0; i < 2; i++)
                            {
                                try
                                {
                                    System.Windows.Forms.Clipboard.SetImage(bmp);
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.Instance.Error(string.Format("截图复制剪切板失败{0}次数。", i) + ex);
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Instance.Error("截图复制剪切板失败。" + ex);
                        }

                        fillRectData.ImageRealHeight = bmp.Height;
                        fillRectData.ImageRealWidth = bmp.Width;
                        // Pixel-to-DIP ratio of the capture, e.g. 1500 px over a 1000-unit
                        // rectangle gives 1.5.
                        fillRectData.Scale = bmp.Width / this.drawRect.Rect.Width;
                        // GetTempFileName creates a .tmp file; changing the extension gives a new
                        // path and leaves that file behind.
                        var tempName = System.IO.Path.GetTempFileName();
                        tempName = System.IO.Path.ChangeExtension(tempName, ".jpg");
                        bmp.Save(tempName);
                        bmp.Dispose();
                        bmp = null;
                        fillRectData.CoverImage = tempName;
                    }
                    else
                    {
                        fillRectData.CoverImage = imageFilePath;
                        fillRectData.ImageRealHeight = imageHTemp;
                        fillRectData.ImageRealWidth = imageWTemp;
                    }

                    if (!string.IsNullOrEmpty(backgroundColor))
                    {
                        fillRectData.BackgroundColor = backgroundColor;
                    }

                    fillRectData.LeftPointX = DrawRectStartPoint.X;
                    fillRectData.LeftPointY = DrawRectStartPoint.Y;
                    fillRectData.RightPointX = DrawRectEndPoint.X;
                    fillRectData.RightPointY = DrawRectEndPoint.Y;
                }), System.Windows.Threading.DispatcherPriority.Render);
            });
        }

        private void btn_DrawPolygon_Click(object sender, RoutedEventArgs e)
        {
            // Polygon drawing keeps the background; the clear flag is reset first.
            isClearBg = false;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DrawRect_Lasso, InkCanvasEditingMode.None, true);
        }

        private void longImageScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // NewValue is taken as a fraction of the long image, e.g. 0.25 of a 4000-unit image
            // moves the canvas up by 1000.
            mainCanvas.SetValue(Canvas.TopProperty, -e.NewValue * longImageHeight);
        }

        private void MaskWindowNew_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                e.Handled = true;
                var matrix = rootCanvas.GetTransformFromDevice();
                var p = e.GetPosition(rootCanvas);
                Point point1 = matrix.Transform(mainCanvas.PointToScreen(new Point(0, 0)));
                Point point2 = matrix.Transform(mainCanvas.PointToScreen(new Point(0, mainCanvas.ActualHeight)));
                // Scrolling up stops once the canvas top is already on screen (screen Y above 0).
                if (e.Delta > 0 && point1.Y > 0) return;
                if (e.Delta < 0)
                {
                    // Scrolling down stops once the canvas bottom is within the work area height.
                    if (point2.Y <= SystemParameters.WorkArea.Height + 0) return;
                }
                var d = e.Delta;
                // Wheel delta is applied directly as units, typically 120 per notch; a NaN top or
                // unset long image height aborts the move.
                var top = (double)mainCanvas.GetValue(Canvas.TopProperty) + d;
                if (double.IsNaN(top) || double.IsNaN(this.longImageHeight)) return;
                mainCanvas.SetValue(Canvas.TopProperty, top);
                // Background moves with the canvas so both stay aligned.
                backgroundGrid.SetValue(Canvas.TopProperty, top);
            }
        }

        private void btn_Play2_Click(object sender, RoutedEventArgs e)
        {
            PlayShowModelBack();
        }

        private void lightcb_Click(object sender, RoutedEventArgs e)
        {
            // IsLightChecked is read after the click has toggled it; on means normal fill and an
            // off-light tooltip, off means the dark fill.
            if (maskViewModel.IsLightChecked)
            {
                this.lightcb.IconText = "\ue615";
                this.lightcb.ToolTip = "关灯";
                mainPath.Fill = this.Resources["pathBGNormal"] as SolidColorBrush;
            }
            else
            {
                this.lightcb.IconText = "\ue6e4";
                this.lightcb.ToolTip = "开灯";
                mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;
            }

        }

    }
}
