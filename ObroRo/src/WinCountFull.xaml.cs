using System.Windows;

namespace ObroRo
{
    /// <summary>
    /// The full-screen stopwatch; WinStopWatchVM.IsFullScreenCount shows and hides it.
    /// </summary>
    public partial class WinCountFull : Window
    {
        public WinCountFull()
        {
            InitializeComponent();
        }
    }
}
