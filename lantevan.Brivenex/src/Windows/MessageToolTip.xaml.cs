using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using SELMELIO.Windows;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// MessageToolTip.xaml 的交互逻辑
    /// </summary>
    public partial class MessageToolTip : Window
    {
        public bool IsModal { get; set; }
        public CancellationTokenSource TaskCancelSource { get; set; }

        public MessageToolTip()
        {
            InitializeComponent();
            TopAndCenterPosition();
        }
        private void closeStoryBoard_Completed(object sender, EventArgs e)
        {
            CloseWin();
        }

        /// <summary>
        /// 设置Win位置
        /// </summary>
        private void TopAndCenterPosition()
        {
            // Centred horizontally in the work area and 10 px below its top; the left edge is
            // moved back by half the Border width.
            Point pos = new Point((int)(SystemParameters.WorkArea.Left + (SystemParameters.WorkArea.Width / 2)), (int)(SystemParameters.WorkArea.Top + 10));
            Left = pos.X - Border.Width / 2;
            Top = pos.Y;
        }

        /// <summary>
        /// 取消导入PPT转换图片
        /// </summary>
        private void StopTaskBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // Cancel comes before Dispose; the source is then cleared so a second click does nothing,
            // and setting the property again is needed before the next import.
            TaskCancelSource?.Cancel();
            TaskCancelSource?.Dispose();
            TaskCancelSource = null;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        internal void CloseWin()
        {
            // A modal window must close through DialogResult so ShowDialog returns; a modeless one
            // is closed directly.
            if (IsModal)
            {
                DialogResult = true;
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// 打开窗口
        /// </summary>
        internal void ShowWin()
        {
            // IsModal must be set before ShowWin and left unchanged, so CloseWin closes it the
            // same way it was shown.
            if (IsModal)
            {
                ShowDialog();
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        internal void SetError()
        {
            // Only changes the title text and colour; the window stays open.
            TitleTip.Text = "导入PPT错误！";
            TitleTip.Foreground = Brushes.Red;
        }
    }
}
