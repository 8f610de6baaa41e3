/*
 * Shows an answer text in a plain WPF window that can be dragged by its title area and closed with
 * a button. The text comes from InitText.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Web;
using SELMELIO.Logs;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    /// <summary>
    /// AnswerTextWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AnswerTextWindow : Window
    {
        /// <summary>
        /// 初始化文字
        /// </summary>
        public string InitText { get; set; }

        public AnswerTextWindow()
        {
            InitializeComponent();

            // InitText is copied into the text box on Loaded, so it can be set after construction
            // as long as that happens before the window is shown.
            Loaded += AnswerTextWindow_Loaded;
        }

        #region 窗口事件

        /// <summary>
        /// 窗口加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AnswerTextWindow_Loaded(object sender, RoutedEventArgs e)
        {
            txtAnswerText.Text = InitText;
        }

        /// <summary>
        /// 界面固定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove runs only while the left button is pressed, because WPF throws if it is
            // called otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from closing is logged instead of propagating out of the click
                // handler.
                this.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
        #endregion
    }
}
