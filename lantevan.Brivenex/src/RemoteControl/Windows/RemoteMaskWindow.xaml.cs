/*
 * Covers the screen with a mask that has a transparent rectangle cut into it. HilightRegion scales
 * the rectangle from the data's own width and height to the virtual screen in pixels. It then
 * converts pixels into WPF device-independent units. The button closes the window.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using SELMELIO.Utilities;
using lantevan.Brivenex.RemoteControl.Data;
using System.Windows.Forms;
using Point = System.Windows.Point;

namespace lantevan.Brivenex.RemoteControl.Windows
{
    /// <summary>
    /// RemoteMaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RemoteMaskWindow : Window
    {
        public RemoteMaskWindow()
        {
            InitializeComponent();
        }

        public void HilightRegion(RomteSpotLightData data)
        {
            var screen=SystemInformation.VirtualScreen;
            var w=screen.Width;
            var h=screen.Height;
            var matrix = VisualHelper.GetTransformToDevice(this);
            // Inverting the diagonal turns pixels into device-independent units. At 150% scaling,
            // 1.5 becomes about 0.667.
            matrix.M11 = 1f/matrix.M11;
            matrix.M22 = 1f/matrix.M22;
            // Example: a 3840×2160 virtual screen with data sized 1920×1080 gives ratios of 2 and
            // 2.
            var ratioX = w/data.Width;
            var ratioY = h/data.Height;
            var scale = new Matrix(ratioX, 0, 0, ratioY, 0, 0);
            // Continuing the example, a top-left of (100,50) becomes (200,100) pixels, then about
            // (133.3,66.7) units at 150% scaling.
            var topleft = data.TopLeftPoint*scale *matrix;
            var size = data.RectSize*scale* matrix;
            transparentRect.Rect = new System.Windows.Rect(topleft, size);
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
