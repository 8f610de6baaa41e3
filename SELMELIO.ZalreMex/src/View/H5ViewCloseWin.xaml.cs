using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Shapes;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// H5ViewCloseWin.xaml 的交互逻辑
    /// </summary>
    public partial class H5ViewCloseWin : Window
    {
        public event EventHandler H5ViewClose;
        public H5ViewCloseWin()
        {
            InitializeComponent();
            InitSize();
        }

        private void InitSize()
        {
            // The virtual screen spans all monitors, so the window covers every display; its
            // origin can be negative, so the window is placed at that origin.
            System.Drawing.Rectangle rect = System.Windows.Forms.SystemInformation.VirtualScreen;
            this.Width = rect.Width;
            this.Height = rect.Height;
            this.Left = rect.Left;
            this.Top = rect.Top;
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Resizes again after restore or maximize, since maximizing would fit the window to
            // one monitor only.
            if (this.WindowState != WindowState.Minimized)
            {
                InitSize();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber, the buttons do nothing; the owner must handle the close itself.
            if (this.H5ViewClose != null)
            {
                this.H5ViewClose(sender, e);
            }
        }
    }
}
