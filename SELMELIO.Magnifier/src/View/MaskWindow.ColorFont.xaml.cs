/*
 * Event handlers for one part of a WPF window class that draws and edits shapes, ink and text
 * boxes on a canvas. The color, font-family and font-size handlers look up each selected canvas
 * element in UserPaintObjects by its Name. Most changes restyle the live control and append a
 * copied model tagged with a UserHistoryOperateEnum value, so that list grows with each edit
 * rather than being rewritten. The remaining members fade elements out with a storyboard, export a
 * snapshot and strokes through SaveAsAction, and answer the ICardPlayer playback calls from
 * UserPaintObjects and indexPlay.
 */
using SELMELIO.Controls;
using SELMELIO.Enums;
using SELMELIO.HttpProxy;
using SELMELIO.Logs;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.Windows.ScreenColorPicker;
using SELMELIO.Windows.View;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindow : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        /// <summary>
        /// Edits the fill color. It seeds the picker from the first selected element whose latest
        /// visible model has a SolidColorBrush, or from maskViewModel.SelectedColor if no such
        /// element exists. Only that one element is changed after the dialog is accepted.
        /// </summary>
        private void btn_color_Click(object sender, RoutedEventArgs e)
        {
            var picker = new ScreenColorPickerDialog();
            string selectedColorHax = string.Empty;
            VisualObjectModel selectModel = null;
            foreach (var visual in this.mainCanvas.GetSelectedElements())
            {
                var ctrl = visual as FrameworkElement;
                if (ctrl != null)
                {
                    // LastOrDefault picks the newest entry for that name, because edits append
                    // copies and the latest copy holds the current state.
                    var currentModel = this.UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == ctrl.Name && m.IsVisivile).LastOrDefault();
                    if (currentModel != null && currentModel.Brush != null)
                    {
                        var selectedColor = currentModel.Brush as SolidColorBrush;
                        if (selectedColor != null)
                        {
                            selectModel = currentModel;
                            // Color.ToString gives a "#AARRGGBB" string, which
                            // ColorConverter.ConvertFromString parses back below.
                            selectedColorHax = selectedColor.Color.ToString();
                            break;
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(selectedColorHax))
            {
                // The cast throws InvalidCastException if SelectedColor holds any brush other than
                // a SolidColorBrush.
                selectedColorHax = ((SolidColorBrush)maskViewModel.SelectedColor).Color.ToString();
            }
            picker.SelectedColor = (System.Windows.Media.Color)ColorConverter.ConvertFromString(selectedColorHax);
            if (picker.ShowDialog() == true)
            {
                // The new brush is stored in the view model even when no element was selected, so
                // it becomes the color for later drawing.
                this.maskViewModel.SelectedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(picker.SelectedColorHex));
                if (selectModel != null)
                {
                    // A model counts as a polygon if either its current or its original operation
                    // is DrawPolygon. Such models are changed in place with no history copy added,
                    // and the cast assumes the visual is a Path.
                    if (selectModel.UserOperate == UserDrawOpreateType.DrawPolygon || selectModel.OriUserOperate == UserDrawOpreateType.DrawPolygon)
                    {
                        selectModel.Brush = this.maskViewModel.SelectedColor;
                        var path = selectModel.VisualObject as Path;
                        path.Fill = this.maskViewModel.SelectedColor;
                        path.Stroke = path.Fill;
                    }
                    else
                    {
                        // Other shapes get a new history entry instead. Only a Rectangle visual
                        // has its Fill and Stroke repainted here; for other visuals just the
                        // copy's Brush and Opacity change.
                        var newModel = selectModel.CopyModel();
                        newModel.Brush = this.maskViewModel.SelectedColor;
                        // Temporary mode gives full opacity. Otherwise a model with IsShowRect
                        // gets 0.7 and one without it gets 0.95.
                        newModel.VisualObject.Opacity = maskViewModel.IsTempModel ? 1 : (selectModel.IsShowRect ? 0.7 : 0.95);
                        if (newModel.VisualObject is System.Windows.Shapes.Rectangle)
                        {
                            var rectangle = newModel.VisualObject as System.Windows.Shapes.Rectangle;
                            rectangle.Fill = this.maskViewModel.SelectedColor;
                            rectangle.Stroke = this.maskViewModel.SelectedColor;
                        }
                        newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifyColor;
                        this.UserPaintObjects.Add(newModel);
                    }
                }

                
            }
        }

        /// <summary>
        /// A swatch click. The clicked Border's Background becomes the font color, which is null if
        /// that background is not a SolidColorBrush, and it is applied to every selected text box.
        /// </summary>
        private void color1_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                var border = sender as Border;
                this.maskViewModel.SelectedFontColor = border.Background as SolidColorBrush;
                foreach (var visual in this.mainCanvas.GetSelectedElements())
                {
                    FrameworkElement ctrl = visual as FrameworkElement;
                    var name = ctrl.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        // Only visible DrawText entries with a visual of the same name match, and
                        // the newest one is used.
                        var currentModel = this.UserPaintObjects.Where(m => m.UserOperate == UserDrawOpreateType.DrawText && m.VisualObject != null && m.VisualObject.Name == name && m.IsVisivile).LastOrDefault();
                        if (currentModel != null && currentModel.UserOperate == UserDrawOpreateType.DrawText)
                        {
                            if (currentModel.VisualObject is TextBox)
                            {
                                var textBox = currentModel.VisualObject as TextBox;
                                // The TextBox read from the current entry is recolored directly,
                                // and the copy tagged ModifyColor records the new brush.
                                var newModel = currentModel.CopyModel();
                                newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifyColor;
                                newModel.Brush = this.maskViewModel.SelectedFontColor;
                                textBox.Foreground = newModel.Brush;
                                this.UserPaintObjects.Add(newModel);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Sets the font color through the screen color picker. selectedColorHax starts empty, so
        /// the picker is always seeded from maskViewModel.SelectedFontColor.
        /// </summary>
        private void btn_color2_Click(object sender, RoutedEventArgs e)
        {
            var picker = new ScreenColorPickerDialog();
            string selectedColorHax = string.Empty;
            if (string.IsNullOrEmpty(selectedColorHax))
            {
                selectedColorHax = ((SolidColorBrush)maskViewModel.SelectedFontColor).Color.ToString();
            }
            picker.SelectedColor = (System.Windows.Media.Color)ColorConverter.ConvertFromString(selectedColorHax);
            if (picker.ShowDialog() == true)
            {
                // This takes picker.SelectedColor directly, while btn_color_Click parses
                // picker.SelectedColorHex.
                this.maskViewModel.SelectedFontColor = new SolidColorBrush(picker.SelectedColor);
                // The same per-selection text recoloring as the swatch handler, applied with the
                // picked color.
                foreach (var visual in this.mainCanvas.GetSelectedElements())
                {
                    FrameworkElement ctrl = visual as FrameworkElement;
                    var name = ctrl.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        var currentModel = this.UserPaintObjects.Where(m => m.UserOperate == UserDrawOpreateType.DrawText && m.VisualObject != null && m.VisualObject.Name == name && m.IsVisivile).LastOrDefault();
                        if (currentModel != null && currentModel.UserOperate == UserDrawOpreateType.DrawText)
                        {
                            if (currentModel.VisualObject is TextBox)
                            {
                                var textBox = currentModel.VisualObject as TextBox;
                                var newModel = currentModel.CopyModel();
                                newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifyColor;
                                newModel.Brush = this.maskViewModel.SelectedFontColor;
                                textBox.Foreground = newModel.Brush;
                                this.UserPaintObjects.Add(newModel);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the pen color. It updates the view model and drawing attributes, then restrokes
        /// selected shapes and lines, adding a ModifyColor history copy for each one changed.
        /// </summary>
        private void btn_color3_Click(object sender, RoutedEventArgs e)
        {
            var picker = new ScreenColorPickerDialog();
            string selectedColorHax = string.Empty;
           
            // selectedColorHax is still empty here, so the seed always comes from SelectPenColor.
            if (string.IsNullOrEmpty(selectedColorHax))
            {
                selectedColorHax = ((SolidColorBrush)maskViewModel.SelectPenColor).Color.ToString();
            }
            picker.SelectedColor = (System.Windows.Media.Color)ColorConverter.ConvertFromString(selectedColorHax);
            if (picker.ShowDialog() == true)
            {
                this.maskViewModel.SelectPenColor = new SolidColorBrush( picker.SelectedColor);

                 // Called only after SelectPenColor already holds the new brush.
                 SetDrawingAttributes();

                foreach (var visual in this.mainCanvas.GetSelectedElements())
                {
                    FrameworkElement ctrl = visual as FrameworkElement;
                    var name = ctrl.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        // Unlike the other handlers this uses FirstOrDefault, so it takes the
                        // oldest matching entry. It skips entries whose current and original
                        // operations are both DrawPolygon; an entry with only one of them set to
                        // DrawPolygon is still matched.
                        var currentModel = this.UserPaintObjects.Where(m => m.VisualObject != null && m.VisualObject.Name == name && m.IsVisivile && !(m.UserOperate== UserDrawOpreateType.DrawPolygon && m.OriUserOperate== UserDrawOpreateType.DrawPolygon)).FirstOrDefault();
                        if (currentModel != null)
                        {
                           

                            // Any operation not listed, such as text or polygons, falls to default
                            // and leaves the element and the history unchanged.
                            switch (currentModel.UserOperate)
                            {
                                case UserDrawOpreateType.DrawRectangle:
                                case UserDrawOpreateType.DrawEllipse:
                                   
                                     
                                        // Rectangles and ellipses change only their outline, so an
                                        // existing fill is kept.
                                        var shap = currentModel.VisualObject as Shape;
                                        if (shap != null)
                                        {
                                            var newModel = currentModel.CopyModel();
                                            newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifyColor;
                                            newModel.Brush = this.maskViewModel.SelectPenColor;
                                            shap.Stroke = this.maskViewModel.SelectPenColor;
                                            this.UserPaintObjects.Add(newModel);
                                        }
                                    
                                    break;
                                case UserDrawOpreateType.DrawLine:
                                case UserDrawOpreateType.DrawLineArrow:
                                case UserDrawOpreateType.DrawFreeLine:
                                    // Lines, arrows and freehand lines get both Stroke and Fill
                                    // set to the pen color.
                                    var fromLine = currentModel.VisualObject as Shape;
                                    if (fromLine != null)
                                    {
                                        var newModel = currentModel.CopyModel();
                                        newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifyColor;
                                        newModel.Brush = this.maskViewModel.SelectPenColor;
                                        fromLine.Stroke = this.maskViewModel.SelectPenColor;
                                        fromLine.Fill = this.maskViewModel.SelectPenColor;
                                        this.UserPaintObjects.Add(newModel);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the chosen font family to the view model and to each selected text box, adding a
        /// ModifyFontFamily copy for each. If the selected item is not a FontFamily, TextFamily
        /// becomes null.
        /// </summary>
        private void cb_FontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.maskViewModel.TextFamily = this.cb_FontName.SelectedItem as FontFamily;
            foreach (var visual in this.mainCanvas.GetSelectedElements())
            {
                FrameworkElement ctrl = visual as FrameworkElement;
                var name = ctrl.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    // FirstOrDefault here returns the oldest visible text entry for the name,
                    // while the size handler uses the newest.
                    var currentModel = this.UserPaintObjects.Where(m => m.UserOperate == UserDrawOpreateType.DrawText && m.VisualObject != null && m.VisualObject.Name == name && m.IsVisivile).FirstOrDefault();
                    if (currentModel != null)
                    {
                        var newModel = currentModel.CopyModel();
                        newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifyFontFamily;
                        newModel.Brush = currentModel.Brush;
                        newModel.TextFamily = this.maskViewModel.TextFamily;
                        if (newModel.UserOperate == UserDrawOpreateType.DrawText)
                        {
                            var textBox = newModel.VisualObject as TextBox;
                            if (textBox != null)
                            {
                                // The history copy is added only when the visual really is a
                                // TextBox.
                                textBox.FontFamily = newModel.TextFamily;
                                this.UserPaintObjects.Add(newModel);
                            }
                        }
                    }
                }
            }
        }

        private void cb_FontName_Loaded(object sender, RoutedEventArgs e)
        {
            // Syncs the combo box with the view model on load. If this changes the selection,
            // SelectionChanged fires and the family is reapplied to any selected text.
            this.cb_FontName.SelectedItem = this.maskViewModel.TextFamily;
        }
        private void cmb_fontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The unboxing cast needs the items to be boxed double values. A null or non-double
            // selection makes it throw.
            this.maskViewModel.FontSize = (double)this.cmb_fontSize.SelectedItem;
            foreach (var visual in this.mainCanvas.GetSelectedElements())
            {
                FrameworkElement ctrl = visual as FrameworkElement;
                var name = ctrl.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    var currentModel = this.UserPaintObjects.Where(m => m.UserOperate == UserDrawOpreateType.DrawText && m.VisualObject != null && m.VisualObject.Name == name && m.IsVisivile).LastOrDefault();
                    if (currentModel != null)
                    {
                        var newModel = currentModel.CopyModel();
                        newModel.UserHistoryOperate = UserHistoryOperateEnum.ModifyFontSize;
                        newModel.Brush = currentModel.Brush;
                        newModel.TextFamily = currentModel.TextFamily;
                        // The copy keeps the current brush and family and takes only the new size,
                        // so the entry holds the full text style.
                        newModel.TextSize = this.maskViewModel.FontSize;
                        if (newModel.UserOperate == UserDrawOpreateType.DrawText)
                        {
                            var textBox = newModel.VisualObject as TextBox;
                            if (textBox != null)
                            {
                                textBox.FontSize = newModel.TextSize;
                                this.UserPaintObjects.Add(newModel);
                                // Runs only after the new size is set on the box and the entry is
                                // recorded.
                                this.RefreshTextBox(textBox);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fades an element's Opacity from fromValue to 0 over two seconds with a cubic ease-out.
        /// The animation runs synchronously on the window's dispatcher, so it can be called from
        /// another thread. FillBehavior.HoldEnd keeps the element at 0 after the animation ends.
        /// </summary>
        internal void ShowStoryStart(FrameworkElement element, double fromValue = 1)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {

                // The null check sits inside the dispatched action, so a null element does nothing
                // but still costs one dispatcher round trip.
                if (element == null) { return; }
                DoubleAnimation opacityAnimation = new DoubleAnimation(fromValue, 0, new Duration(TimeSpan.FromSeconds(2)));
                   
                    opacityAnimation.AutoReverse = false;
                CubicEase cubicEase = new CubicEase();
                cubicEase.EasingMode = EasingMode.EaseOut;
                opacityAnimation.EasingFunction = cubicEase;
                opacityAnimation.FillBehavior = FillBehavior.HoldEnd;
                Storyboard storyboard = new Storyboard();
                storyboard.Children.Add(opacityAnimation);
                // The ratios apply to the storyboard timeline. With two seconds, the first 0.4 s
                // speed up and the last 0.2 s slow down, on top of the easing.
                storyboard.AccelerationRatio = 0.2;
                storyboard.DecelerationRatio = 0.1;
                Storyboard.SetTarget(opacityAnimation, element);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("Opacity"));
                // The storyboard is stored under the element's Name. TryAdd leaves an existing
                // entry for that name in place, but the new storyboard still begins below.
                this.storyDic.TryAdd(element.Name, storyboard);

                storyboard.Begin();
            }));
        }

        private void IconVerticalTextRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Selects text-drawing mode with the arrow cursor and InkCanvasEditingMode.None, the
            // same operation type as regular text.
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DrawText, InkCanvasEditingMode.None, false);
        }

        private void btn_DrawFreelineStyle_Click(object sender, RoutedEventArgs e)
        {
            // Drawing attributes are refreshed first, so the pen color and settings are current
            // before the canvas switches to ink mode.
            SetDrawingAttributes();
            this.userEditingMode = InkCanvasEditingMode.Ink;
            this.SetModel(false, false, Cursors.Pen, UserDrawOpreateType.DrawFreeLine, InkCanvasEditingMode.Ink, true);
        }
        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            // Exports the annotated area. It clears the selection and hides the toolbar, point
            // controls and every visible paint object with its order marker, then stores the ink
            // strokes and clears them. After a delay it captures or reuses the image, fills
            // FillRectDataRoot and hands it to SaveAsAction.
            mainCanvas.Select(null, null);
            toolBar.Visibility = Visibility.Hidden;
            ShowOrHidePointControl(Visibility.Collapsed);
            var forSave = new Models.FillRectDataRoot();

            //当前设备坐标原点。
            var current = VisualHelper.GetTransformFromDevice(this.rootCanvas);



            foreach (var item in UserPaintObjects)
            {
                if (item.IsVisivile)
                {
                    if (item.VisualObject != null)
                    {
                        item.VisualObject.Visibility = Visibility.Hidden;
                    }

                    if (item.ShowOrder != null)
                    {
                        item.ShowOrder.Visibility = Visibility.Hidden;
                    }
                }
            }

        
                // With no strokes, forSave.Strokes is left unset.
                if (mainCanvas.Strokes.Count > 0)
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        // StrokeCollection.Save writes the strokes in Ink Serialized Format; the
                        // bytes are rewound, read back and stored as Base64.
                        this.mainCanvas.Strokes.Save(ms);
                        ms.Position = 0;
                        var bytes = new byte[ms.Length];
                        ms.Read(bytes, 0, (int)ms.Length);
                        forSave.Strokes = Convert.ToBase64String(bytes);
                    }
                }




                // Strokes are cleared only after being serialized, so their data is kept while the
                // canvas stops drawing them before the delayed capture.
                this.mainCanvas.Strokes.Clear();

                this.UpdateLayout();
                this.mainCanvas.InvalidateVisual();

            // A background task waits 500 ms, then queues the capture on the UI thread at Render
            // priority, giving the hidden elements and cleared strokes time to leave the rendered
            // output.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(500);
                this.mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The capture only runs when imageFilePath is empty; otherwise that existing
                    // file path is used as the cover image.
                    if (string.IsNullOrEmpty(imageFilePath))
                    {
                        var bitmap = CopyBitmapFromScreenSnapshot(this.drawRect.Rect);
                        try
                        {
                            System.Windows.Forms.Clipboard.Clear();

                            // Setting the clipboard image is tried up to two times, stopping at
                            // the first success and logging each failure. Clipboard errors never
                            // stop the export.
                            for (int i = 0; i < 2; i++)
                            {
                                try
                                {
                                    System.Windows.Forms.Clipboard.SetImage(bitmap);
                                    break;
                                }
                                catch (Exception e1)
                                {
                                    LogHelper.Instance.Error($"截图复制剪切板失败{i}次数。" + e1);
                                }
                            }
                        }
                        catch (Exception e2)
                        {
                            LogHelper.Instance.Error($"截图复制剪切板失败。" + e2);

                        }
                        forSave.ImageRealHeight = bitmap.Height;
                        forSave.ImageRealWidth = bitmap.Width;
                        // Scale is captured pixel width over the rectangle's width. For example, a
                        // 300-unit-wide rectangle captured as 450 pixels gives 1.5.
                        forSave.Scale = ((double)bitmap.Width) / this.drawRect.Rect.Width;



                        // GetTempFileName creates an empty .tmp file. ChangeExtension only changes
                        // the path string, so the image is written to a new .jpg path beside it.
                        var tempPath = System.IO.Path.GetTempFileName();
                        tempPath = System.IO.Path.ChangeExtension(tempPath, ".jpg");

                        bitmap.Save(tempPath);
                        // The bitmap is disposed only after its size has been read and it has been
                        // saved to disk.
                        bitmap.Dispose();
                        bitmap = null;

                        forSave.CoverImage = tempPath;
                    }
                    else
                    {
                        forSave.CoverImage = imageFilePath;
                    }
                    // BackgroundColor is copied only when the window has a non-empty background
                    // color string.
                    if (!string.IsNullOrEmpty(backgroundColor))
                    {
                        forSave.BackgroundColor = backgroundColor;
                    }
                    // The start and end points of the drawn rectangle are stored as its left and
                    // right corners.
                    forSave.LeftPointX = DrawRectStartPoint.X;
                    forSave.LeftPointY = DrawRectStartPoint.Y;
                    forSave.RightPointX = DrawRectEndPoint.X;
                    forSave.RightPointY = DrawRectEndPoint.Y;

                    // With no handler attached, nothing receives the export data.
                    SaveAsAction?.Invoke(this, forSave);
                }), System.Windows.Threading.DispatcherPriority.Render);
        });
        }

        private void btn_DrawPolygon_Click(object sender, RoutedEventArgs e)
        {
            // Polygon drawing starts with isClearBg reset to false before the mode is set.
            this.isClearBg = false;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DrawPolygon, InkCanvasEditingMode.None, true);
        }

        /// <summary>
        /// 倒叙播放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Play2_Click(object sender, RoutedEventArgs e)
        {
          

            // Plays the shown models back in reverse order.
            this.PlayShowModelBack();
        }



        /// <summary>
        /// Playable entries are those with IsShowRect set, not removed, visible, with an Order
        /// other than -1 and a visual. For example, with three playable entries and indexPlay 0
        /// this returns false; with indexPlay 2 it returns true.
        /// </summary>
        public bool HasPrevious()
        {
            var totalCount = this.UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.IsVisivile && v.Order != -1 && v.VisualObject != null).Count();
            if (totalCount == 0 || indexPlay <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The ICardPlayer step back uses the same reverse playback as the toolbar button.
        /// </summary>
        public void PlayPrevious()
        {
            this.PlayShowModelBack();
        }

        public void CloseWin()
        {
            this.Close();
        }

        /// <summary>
        /// Returns false in temporary mode, when nothing is playable, or when indexPlay equals the
        /// playable count. With three playable entries, indexPlay 3 returns false and indexPlay 1
        /// returns true.
        /// </summary>
        public bool HasNext()
        {
            //暂时不能重播notice
            if (this.maskViewModel.IsTempModel) { return false; }
            var totalCount = this.UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.IsVisivile && v.Order != -1 && v.VisualObject != null).Count();
            if (totalCount == 0)
            {
                return false;
            }
            if (indexPlay == totalCount)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The ICardPlayer step forward runs the forward playback routine.
        /// </summary>
        public void PlayNext()
        {
            this.PlayShowModel();
        }
        public void ZoomIn()
        {
          
        }
        public void ZoomOut()
        {
           
        }
        public void RotationLeft()
        {
           
        }
        public void RotationRight()
        {
           
        }
    }
}
