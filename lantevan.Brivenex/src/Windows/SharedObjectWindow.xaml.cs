/*
 * Hosts a SharedObjectViewModel as the DataContext of a window that can be dragged with the left
 * mouse button.
 */
using System.Windows;
using System.Windows.Input;
using lantevan.Brivenex.ViewModels;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// SharedObjectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SharedObjectWindow : Window
    {
        /// <summary>
        /// 分享资源VM
        /// </summary>
        public SharedObjectViewModel SharedObjectViewModel { get; set; }
        public SharedObjectWindow()
        {
            this.InitializeComponent();
            // Created here and publicly settable, so a caller can replace it before the window
            // loads; the value present at Loaded time is the one that gets bound.
            SharedObjectViewModel = new SharedObjectViewModel();
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means DataContext is assigned only on the first Loaded, even if
            // the window raises Loaded again.
            this.Loaded -= Window_Loaded;
            this.DataContext = SharedObjectViewModel;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, hence the pressed check.
                DragMove();
            }
        }
    }
}
