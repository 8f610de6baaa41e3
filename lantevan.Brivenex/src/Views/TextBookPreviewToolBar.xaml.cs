/*
 * Toolbar for a textbook preview that turns each button click into a public event, passing the
 * clicked button's sender and routed args through unchanged. The host decides what zoom, paging,
 * layout, chapter list, full screen and exit actually do. The host also calls back into the
 * toolbar to switch the layout and full-screen button glyphs to match its current state.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.Brivenex.Views
{
    /// <summary>
    /// TextBookPreviewToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookPreviewToolBar : UserControl
    {
        /// <summary>
        /// 打开章节菜单
        /// </summary>
        public event EventHandler OnShowChapterList;

        /// <summary>
        /// 放大
        /// </summary>
        public event EventHandler OnZoomIn;

        /// <summary>
        /// 缩小
        /// </summary>
        public event EventHandler OnZoomOut;

        /// <summary>
        /// 更改页布局
        /// </summary>
        public event EventHandler OnChangePageLayout;

        /// <summary>
        /// 上页
        /// </summary>
        public event EventHandler OnPrevPage;

        /// <summary>
        /// 下页
        /// </summary>
        public event EventHandler OnNextPage;

        /// <summary>
        /// 退出
        /// </summary>
        public event EventHandler OnExit;

        /// <summary>
        /// 全屏切换
        /// </summary>
        public event EventHandler OnFullScreen;

        public TextBookPreviewToolBar()
        {
            this.InitializeComponent();
        }

        private void imgBtnZoomin_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber, the null-conditional call makes the click do nothing.
            OnZoomIn?.Invoke(sender, e);
        }

        private void imgBtnZoomout_Click(object sender, RoutedEventArgs e)
        {
            OnZoomOut?.Invoke(sender, e);
        }

        private void imgBtnDoublePage_Click(object sender, RoutedEventArgs e)
        {
            OnChangePageLayout?.Invoke(sender, e);
        }

        private void imgBtnBookMenu_Click(object sender, RoutedEventArgs e)
        {
            OnShowChapterList?.Invoke(sender, e);
        }

        /// <summary>
        /// When doubleSheet is true, imgBtnDoublePage shows one glyph, and when it is false it
        /// shows the other. Only the button content changes, and no event is raised.
        /// </summary>
        public void SetPageLayoutBtnText(bool doubleSheet)
        {
            if (doubleSheet)
            {
                imgBtnDoublePage.Content = "\uE67C";
            }
            else
            {
                imgBtnDoublePage.Content = "\uE60D";
            }
        }

        private void ImgBtnPrevPage_Click(object sender, RoutedEventArgs e)
        {
            OnPrevPage?.Invoke(sender, e);
        }

        private void ImgBtnNextPage_Click(object sender, RoutedEventArgs e)
        {
            OnNextPage?.Invoke(sender, e);
        }

        private void ImgBtnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            OnFullScreen?.Invoke(sender, e);
        }

        /// <summary>
        /// This follows the same pattern as the layout button: the host passes its current
        /// full-screen state and imgBtnFullScreen shows the matching glyph.
        /// </summary>
        public void SetFullScreenBtnText(bool fullScreen)
        {
            if (fullScreen)
            {
                imgBtnFullScreen.Content = "\uE65F";
            }
            else
            {
                imgBtnFullScreen.Content = "\uE743";
            }
        }

        private void ImgBtnClose_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar only announces the exit; closing or hiding the preview is left to OnExit
            // subscribers.
            OnExit?.Invoke(sender, e);
        }
    }
}
