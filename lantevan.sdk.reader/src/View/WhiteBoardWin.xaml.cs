using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 黑板: a full-screen board to write on; "保存" hands a picture of the board to OnImageUpload,
    /// which saves it as the user's resource.
    /// </summary>
    public partial class WhiteBoardWin : Window
    {
        /// <summary>Raised with the board's picture when the user saves it.</summary>
        public event EventHandler<BitmapSource> OnImageUpload;

        public WhiteBoardWin()
        {
            InitializeComponent();
        }

        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
        }

        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {
            inkCanvas.EditingMode = InkCanvasEditingMode.EraseByStroke;
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            inkCanvas.Strokes.Clear();
        }

        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            OnImageUpload?.Invoke(this, RenderBoard());
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>The board (background and strokes) as a 96-dpi picture of its size.</summary>
        private BitmapSource RenderBoard()
        {
            int width = Math.Max(1, (int)Math.Ceiling(inkCanvas.ActualWidth));
            int height = Math.Max(1, (int)Math.Ceiling(inkCanvas.ActualHeight));
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(inkCanvas);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
