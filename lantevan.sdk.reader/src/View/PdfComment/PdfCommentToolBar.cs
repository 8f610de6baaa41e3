/*
 * Toolbar that forwards annotation tool choices to the BaseBookReader singleton. Each tool
 * button's Tag names the mode passed to OpenPdfComment. Close resets the radio buttons and returns
 * the reader to "Hand" mode before collapsing the bar.
 */
using System;
using System.Windows;

namespace lantevan.sdk.reader.View.PdfComment
{
    /// <summary>
    /// PdfCommentToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class PdfCommentToolBar
    {
        public Action<string> OnPdfCommentClick;
        public Action OnDeleteClick;

        public PdfCommentToolBar()
        {
            InitializeComponent();
        }

        public void Show()
        {
            this.Visibility = Visibility.Visible;
        }

        public void Close()
        {
            // Resets the radio state, so the bar reopens with the close option selected rather
            // than a drawing tool.
            rdDraw.IsChecked = false;
            rdClose.IsChecked = true;
            Textbook.BaseBookReader.Instance.OpenPdfComment("Hand");
            this.Visibility = Visibility.Collapsed;
        }

        private void BtnPdfComment_Click(object sender, RoutedEventArgs e)
        {
            // The Tag must hold a string. Otherwise the as-cast yields null, and null is what gets
            // passed on.
            string tag = (sender as FrameworkElement).Tag as string;
            Textbook.BaseBookReader.Instance.OpenPdfComment(tag);
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            Textbook.BaseBookReader.Instance.DeleteSelectedComment();
        }
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
