using System;
using System.Windows;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 退出提示: confirms closing the program; OK hands the choice of closing the resource window
    /// to ExitHandleCallBack. The reader's mask is taken away when the dialog closes.
    /// </summary>
    public partial class ExitTip : Window
    {
        public ExitTip()
        {
            InitializeComponent();
        }

        public ExitHandle ExitHandleCallBack { get; set; }

        public bool IsOnline { get; set; }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
            ExitHandleCallBack?.Invoke(chkCloseInnerWin.IsChecked == true);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            TextBookMaskWindow.SingleInstance().CloseTextBookMask();
        }
    }
}
