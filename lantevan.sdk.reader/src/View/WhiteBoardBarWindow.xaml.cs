/*
 * Relays the whiteboard toolbar's buttons to public callbacks set by the window's owner: exit,
 * page turn and background choice. The background button only opens the toolbar's picker popup,
 * and the brush picked there reaches OnClickSelectBG through OnSelectBg.
 */
using lantevan.sdk.reader.View.UserControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// WhiteBoardBarWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WhiteBoardBarWindow : Window
    {
        /// <summary>
        /// Each callback is null until the owner assigns it, and an unassigned callback makes its
        /// button do nothing.
        /// </summary>
        public Action OnClickExitWhiteBoard = null;
        /// <summary>
        /// Receives true for the next page and false for the previous one.
        /// </summary>
        public Action<bool> OnClickTurnPage = null;
        public Action<Brush, int> OnClickSelectBG = null;
        public WhiteBoardBarWindow()
        {
            this.InitializeComponent();
            this.whiteBoardToolBar.btnExit.Click += this.btnExit_Click;
            this.whiteBoardToolBar.btn_Next.Click += this.btn_Next_Click;
            this.whiteBoardToolBar.btn_Preview.Click += this.btn_Preview_Click;
            this.whiteBoardToolBar.btn_SelectBg.Click += this.btn_SelectBg_Click;
            this.whiteBoardToolBar.OnClickSelectBG = this.OnSelectBg;
        }

        private void OnSelectBg(Brush brush, int tag)
        {
            OnClickSelectBG?.Invoke(brush, tag);
        }

        private void btn_Preview_Click(object sender, RoutedEventArgs e)
        {
            OnClickTurnPage?.Invoke(false);
        }

        private void btn_SelectBg_Click(object sender, RoutedEventArgs e)
        {
            whiteBoardToolBar.selectBGPop.IsOpen = true;
        }

        private void btn_Next_Click(object sender, RoutedEventArgs e)
        {
            OnClickTurnPage?.Invoke(true);
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            OnClickExitWhiteBoard?.Invoke();
        }
    }
}
