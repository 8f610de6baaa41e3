using System.Windows;

namespace ObroRo
{
    /// <summary>
    /// The full-screen countdown; WinStopWatchVM.IsFullScreenCountDown shows and hides it.
    /// </summary>
    public partial class WinCountDownFull : Window
    {
        public WinCountDownFull()
        {
            InitializeComponent();
        }
    }
}
