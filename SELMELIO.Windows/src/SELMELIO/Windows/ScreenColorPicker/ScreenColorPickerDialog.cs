using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SELMELIO.Windows.ScreenColorPicker
{
    /// <summary>
    /// Picks a colour from the screen: shows a still of the primary screen over it, the colour under
    /// the mouse in a swatch; a click takes it (DialogResult true), Esc cancels.
    /// </summary>
    public class ScreenColorPickerDialog : Window
    {
        private readonly BitmapSource screen;
        private readonly Border swatch = new Border { Width = 40, Height = 40, BorderBrush = Brushes.White, BorderThickness = new Thickness(2), IsHitTestVisible = false };
        private readonly Canvas canvas = new Canvas();

        public ScreenColorPickerDialog()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            Topmost = true;
            ShowInTaskbar = false;
            Left = 0;
            Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            Cursor = Cursors.Cross;
            screen = CaptureScreen();
            canvas.Background = new ImageBrush(screen);
            canvas.Children.Add(swatch);
            Content = canvas;
            MouseMove += (s, e) => ShowColorAt(e.GetPosition(canvas));
            MouseLeftButtonUp += (s, e) =>
            {
                SelectedColor = ColorAt(e.GetPosition(canvas));
                DialogResult = true;
            };
            KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                    DialogResult = false;
            };
        }

        /// <summary>
        /// The colour picked; set it before showing to start from it.
        /// </summary>
        public Color SelectedColor { get; set; } = Colors.Black;

        /// <summary>
        /// The colour picked as #AARRGGBB.
        /// </summary>
        public string SelectedColorHex => SelectedColor.ToString();

        private void ShowColorAt(Point point)
        {
            swatch.Background = new SolidColorBrush(ColorAt(point));
            Canvas.SetLeft(swatch, point.X + 16);
            Canvas.SetTop(swatch, point.Y + 16);
        }

        private Color ColorAt(Point point)
        {
            var x = (int)(point.X / ActualWidth * screen.PixelWidth);
            var y = (int)(point.Y / ActualHeight * screen.PixelHeight);
            if (x < 0 || y < 0 || x >= screen.PixelWidth || y >= screen.PixelHeight)
                return SelectedColor;
            var pixel = new byte[4];
            new FormatConvertedBitmap(screen, PixelFormats.Bgra32, null, 0).CopyPixels(new Int32Rect(x, y, 1, 1), pixel, 4, 0);
            return Color.FromArgb(255, pixel[2], pixel[1], pixel[0]);
        }

        private static BitmapSource CaptureScreen()
        {
            var bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            using (var bitmap = new System.Drawing.Bitmap(bounds.Width, bounds.Height))
            using (var ms = new MemoryStream())
            {
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                    graphics.CopyFromScreen(bounds.Location, System.Drawing.Point.Empty, bounds.Size);
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                return BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
