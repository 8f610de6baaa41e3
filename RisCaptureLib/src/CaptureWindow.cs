using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace RisCaptureLib
{
    /// <summary>
    /// The frozen screen with the selection and its buttons.
    /// </summary>
    internal class CaptureWindow : Window
    {
        /// <summary>
        /// Taken once in the constructor, before the window is shown, so the overlay never appears
        /// in the shot.
        /// </summary>
        private readonly BitmapSource screen;
        private readonly Canvas canvas = new Canvas();
        private readonly Rectangle selection = new Rectangle { Stroke = Brushes.DeepSkyBlue, StrokeThickness = 2, Fill = Brushes.Transparent };
        private readonly StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, Background = Brushes.White };
        private readonly DispatcherTimer timeout = new DispatcherTimer();
        private Point? dragStart;
        private Rect area;
        private bool done;

        public event EventHandler<ScreenCaputredEventArgs> Captured;

        public event EventHandler Cancelled;

        public CaptureWindow(int timeOutSeconds, Size? defaultSize)
        {
            screen = CopyScreen();
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            Left = 0;
            Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            Cursor = Cursors.Cross;
            Background = new ImageBrush(screen);
            Content = canvas;
            // The 0x40 alpha is 64/255, about a 25% black tint over the frozen screen; the
            // selection's transparent fill keeps it hit-testable.
            canvas.Background = new SolidColorBrush(Color.FromArgb(0x40, 0, 0, 0));
            canvas.Children.Add(selection);
            canvas.Children.Add(buttons);
            AddButton("全屏", "Max");
            AddButton("保存", "Save");
            AddButton("钉在桌面", "Bookmark");
            AddButton("插入黑板", "Board");
            // A null operation is the cancel button; Finish reports it as Cancelled.
            AddButton("取消", null);

            // Centred default: on a 1920x1080 window the 600x400 box starts at (660, 340).
            Size size = defaultSize ?? new Size(600, 400);
            Select(new Rect((Width - size.Width) / 2, (Height - size.Height) / 2, size.Width, size.Height));

            canvas.MouseLeftButtonDown += (s, e) =>
            {
                dragStart = e.GetPosition(canvas);
                // Capturing the mouse keeps moves and the release coming to the canvas even over
                // the buttons.
                canvas.CaptureMouse();
            };
            canvas.MouseMove += (s, e) =>
            {
                if (dragStart != null)
                    Select(new Rect(dragStart.Value, e.GetPosition(canvas)));
            };
            canvas.MouseLeftButtonUp += (s, e) =>
            {
                dragStart = null;
                canvas.ReleaseMouseCapture();
            };
            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                    Finish(null);
            };
            timeout.Interval = TimeSpan.FromSeconds(timeOutSeconds);
            // When the timeout elapses, the capture ends as a cancel.
            timeout.Tick += (s, e) => Finish(null);
            timeout.Start();
            // Closing by any other means also cancels; the done flag keeps the Close inside Finish
            // from reporting twice.
            Closed += (s, e) => Finish(null);
        }

        private void AddButton(string text, string operation)
        {
            var button = new Button { Content = text, Padding = new Thickness(12, 6, 12, 6), Margin = new Thickness(2) };
            button.Click += (s, e) => Finish(operation);
            buttons.Children.Add(button);
        }

        /// <summary>
        /// Shows the selection, with the buttons under its right end (above it near the screen's
        /// foot).
        /// </summary>
        private void Select(Rect rect)
        {
            area = rect;
            Canvas.SetLeft(selection, rect.X);
            Canvas.SetTop(selection, rect.Y);
            selection.Width = rect.Width;
            selection.Height = rect.Height;
            buttons.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // The buttons sit 6 units below the selection, or above it when that would pass the
            // window's bottom edge.
            double top = rect.Bottom + 6 + buttons.DesiredSize.Height > Height ? rect.Top - 6 - buttons.DesiredSize.Height : rect.Bottom + 6;
            // Right-aligned with the selection, clamped to the left edge.
            Canvas.SetLeft(buttons, Math.Max(0, rect.Right - buttons.DesiredSize.Width));
            Canvas.SetTop(buttons, Math.Max(0, top));
        }

        /// <summary>
        /// Ends the capture once: with an operation the selected pixels go out, without one it is
        /// cancelled.
        /// </summary>
        private void Finish(string operation)
        {
            // Timeout, Escape, a button and Closed can all arrive; only the first is reported.
            if (done)
                return;
            done = true;
            timeout.Stop();
            // Close comes before Crop; Crop only reads the screen and area fields, which are still
            // set after closing.
            Close();
            BitmapSource bmp = operation == null ? null : Crop();
            if (bmp == null)
                Cancelled?.Invoke(this, EventArgs.Empty);
            else
                Captured?.Invoke(this, new ScreenCaputredEventArgs(bmp, operation));
        }

        /// <summary>
        /// The selection in the screenshot's pixels, which are finer than the window's units on a
        /// scaled screen.
        /// </summary>
        private BitmapSource Crop()
        {
            // Example: a 2880-pixel shot on a 1920-unit window gives 1.5, so a 100-unit selection
            // is 150 pixels.
            double scaleX = screen.PixelWidth / Width;
            double scaleY = screen.PixelHeight / Height;
            // Offsets are floored at 0 and sizes trimmed to what remains of the shot, so the rect
            // never leaves the bitmap.
            var pixels = new Int32Rect(
                (int)Math.Max(0, area.X * scaleX),
                (int)Math.Max(0, area.Y * scaleY),
                (int)Math.Min(area.Width * scaleX, screen.PixelWidth - Math.Max(0, area.X * scaleX)),
                (int)Math.Min(area.Height * scaleY, screen.PixelHeight - Math.Max(0, area.Y * scaleY)));
            // A zero-size selection gives null, which Finish reports as a cancel.
            if (pixels.Width <= 0 || pixels.Height <= 0)
                return null;
            var crop = new CroppedBitmap(screen, pixels);
            // Frozen so handlers on other threads can use it.
            crop.Freeze();
            return crop;
        }

        private static BitmapSource CopyScreen()
        {
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            using (var bitmap = new System.Drawing.Bitmap(bounds.Width, bounds.Height))
            {
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(bounds.Left, bounds.Top, 0, 0, bitmap.Size);
                }
                // GetHbitmap makes a GDI bitmap the caller must free; the finally frees it even if
                // conversion throws.
                IntPtr handle = bitmap.GetHbitmap();
                try
                {
                    var source = Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    source.Freeze();
                    return source;
                }
                finally
                {
                    DeleteObject(handle);
                }
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}
