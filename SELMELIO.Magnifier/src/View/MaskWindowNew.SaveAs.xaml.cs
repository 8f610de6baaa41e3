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



namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew
    {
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
                    SaveAsAction?.Invoke(this, fillRectData);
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
            backgroundGrid.SetValue(Canvas.TopProperty, -e.NewValue * longImageHeight);
        }

        private void MaskWindowNew_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                e.Handled = true;
                var matrix = rootCanvas.GetTransformFromDevice();
                var p = e.GetPosition(rootCanvas);
                Point topPoint = matrix.Transform(mainCanvas.PointToScreen(new Point(0, 0)));
                Point bottomPoint = matrix.Transform(mainCanvas.PointToScreen(new Point(0, mainCanvas.ActualHeight)));
                // Scrolling up stops once the canvas top is already on screen (screen Y above 0).
                if (e.Delta > 0 && topPoint.Y > 0) return;
                if (e.Delta < 0)
                {
                    // Scrolling down stops once the canvas bottom is within the work area height.
                    if (bottomPoint.Y <= SystemParameters.WorkArea.Height + 0) return;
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
