using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.Controls
{
    /// <summary>
    /// 加载等待控件: an indeterminate progress bar, shown while something loads.
    /// </summary>
    public class WaitingControls : UserControl
    {
        public WaitingControls()
        {
            Content = new ProgressBar
            {
                IsIndeterminate = true,
                Width = 80,
                Height = 6,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
        }

        public void StartWaiting()
        {
            ((ProgressBar)Content).IsIndeterminate = true;
        }

        public void StopWaiting()
        {
            ((ProgressBar)Content).IsIndeterminate = false;
        }
    }
}
