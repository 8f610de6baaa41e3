using System;
using System.Windows;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 进度窗口: a progress bar (0 to 100) with a cancel button; borCover greys the window while
    /// the work finishes.
    /// </summary>
    public partial class ProgressBox : Window
    {
        public ProgressBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 取消时触发
        /// </summary>
        public event Action CancelEvent;

        /// <summary>
        /// 进度（0到100）
        /// </summary>
        public double Progress
        {
            get { return prgBar.Value; }
            set
            {
                prgBar.Value = Math.Max(0, Math.Min(100, value));
                txtProgress.Text = (int)prgBar.Value + "%";
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelEvent?.Invoke();
            Close();
        }
    }
}
