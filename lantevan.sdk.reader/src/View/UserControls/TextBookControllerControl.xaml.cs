/*
 * Code-behind for a textbook controller control that exposes two toolbars defined in its XAML: a
 * fixed comment toolbar, and a replaceable bottom toolbar stored as the content of a container.
 */
using lantevan.sdk.reader.View.PdfComment;
using System.Windows.Controls;
using System.Windows.Threading;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// TextBookControllerControl.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookControllerControl : System.Windows.Controls.UserControl
    {
        public TextBookControllerControl()
        {
            this.InitializeComponent();
        }

        public PdfCommentToolBar PdfCommentToolBar
        {
            get
            {
                return this.pdfCommentToolbar;
            }
        }

        public TextbookBaseToolBar BaseToolBar
        {
            get
            {
                // The as-cast yields null, rather than throwing, when the container is empty or
                // holds something other than a TextbookBaseToolBar.
                return this.bottomToolBarContainer.Content as TextbookBaseToolBar;
            }
            set
            {
                // Assigning replaces whatever the container currently shows, so assigning null
                // clears the bottom toolbar area.
                this.bottomToolBarContainer.Content = value;
            }
        }
    }
}
