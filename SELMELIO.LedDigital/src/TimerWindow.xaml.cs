using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.LedDigital.ViewModel;
using System.Media;


namespace SELMELIO.LedDigital
{
    /// <summary>
    /// TimerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TimerWindow : Window
    {
        /// <summary>
        /// The LED display, made by this window in its constructor.
        /// </summary>
        public LEDTimer ledTimer;

        public TimerWindow()
        {
            InitializeComponent();

            ledTimer = new LEDTimer();
            ledHost.Child = ledTimer;

            // Always opens maximized regardless of screen width.
            WindowState = WindowState.Maximized;

             
        }

        bool isScal = false;

        // 关闭
        public void btn_close_Click(object sender, RoutedEventArgs e)
        {
            // The timers tick on their own threads, so they are stopped before the window goes.
            ledTimer.StopTimer();
            Close();
        }


        private void btn_change_Click(object sender, RoutedEventArgs e)
        {
        }

        // 最大化
        public void MaxSize()
        {
            // Restores only from minimized; a normal-sized window is left as it is.
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Maximized;
            }
           
        }

        /// <summary>
        /// 窗体拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        

        public static double GetDpiSafe()
        {
            // Returns a fixed 96 whatever the actual display setting is.
            return 96;
        }
    }
}
