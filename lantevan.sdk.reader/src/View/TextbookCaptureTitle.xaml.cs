using System.Windows;
using SELMELIO.Windows;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// Asks for the title of a saved capture or copied resource: TitleName is shown when the window
    /// loads and holds the typed title once OK closes it with a true dialog result.
    /// </summary>
    public partial class TextbookCaptureTitle : Window
    {
        public TextbookCaptureTitle()
        {
            InitializeComponent();
        }

        public string TitleName { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtTitle.Text = TitleName;
            txtTitle.SelectAll();
            txtTitle.Focus();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            TitleName = txtTitle.Text;
            if (string.IsNullOrEmpty(TitleName))
            {
                CustomMessageBox.Info("标题名称不得为空", "确定", "", this);
                return;
            }
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
