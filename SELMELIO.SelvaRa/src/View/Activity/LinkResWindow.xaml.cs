/*
 * A dialog that collects a link address and a title for an interactive activity and passes them
 * back to its opener. OK validates the trimmed inputs in order (link present, http/https scheme,
 * title present), showing a message and keeping the dialog open at the first failure. On success
 * it invokes the caller-supplied callback with ToolNum, an empty string, the link and the title,
 * then closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.Logs;

namespace SELMELIO.SelvaRa.View.Activity
{
    /// <summary>
    /// 互动活动添加链接对话框
    /// </summary>
    public partial class LinkResWindow : Window
    {
        /// <summary>
        /// 资源数据
        /// </summary>
        public ActivityResSetData ActivityResSetDataCallBack { get; set; }

        /// <summary>
        /// 工具编号
        /// </summary>
        public string ToolNum { get; set; }

        public LinkResWindow()
        {
            InitializeComponent();
        }

        private void TitleBor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove only works while the left button is down, so the title bar is dragged
            // only under that condition.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("关闭链接画面失败。" + ex.ToString());
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string linkUrl = txtLink.Text.Trim();

            if (string.IsNullOrEmpty(linkUrl))
            {
                CustomMessageBox.Info("请输入链接内容", "确定", "", this, WindowStartupLocation.CenterOwner);
                return;
            }

            if (!linkUrl.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase)
                && !linkUrl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
            {
                CustomMessageBox.Info("请输入正确链接地址", "确定", "", this, WindowStartupLocation.CenterOwner);
                return;
            }

            string title = txtTitle.Text.Trim();

            if (string.IsNullOrEmpty(title))
            {
                CustomMessageBox.Info("请输入资源标题", "确定", "", this, WindowStartupLocation.CenterOwner);
                return;
            }

            // The callback is optional; when it is unset, OK still closes the dialog but hands
            // back nothing.
            if (ActivityResSetDataCallBack != null)
            {
                ActivityResSetDataCallBack(ToolNum, "", linkUrl, title);
            }

            this.Close();

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel reuses the close handler, so it gets the same error logging.
            BtnClose_Click(sender, e);
        }
    }
}
