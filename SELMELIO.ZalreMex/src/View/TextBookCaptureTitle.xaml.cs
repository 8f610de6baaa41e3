/*
 * A modal dialog for entering or changing a title. The caller sets TitleName before showing it,
 * and Loaded copies that value into the text box. OK writes the text back to TitleName and refuses
 * an empty value. Otherwise it sets DialogResult to true. Cancel sets DialogResult to false.
 */
using SELMELIO.Logs;
using SELMELIO.Windows;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// TextBookCaptureTitle.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookCaptureTitle : Window
    {
        private string _titleName;
        public string TitleName
        {
            get { return _titleName; }
            set { _titleName = value; }
        }
        public TextBookCaptureTitle()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded runs after the constructor, so a TitleName set between creation and showing
            // pre-fills the box.
            this.txtTitle.Text = this.TitleName;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // TitleName is overwritten before the check, so a rejected empty entry still
                // leaves it as an empty string while the dialog stays open.
                this.TitleName = this.txtTitle.Text;
                // Only empty text is rejected; a title of spaces passes.
                if (string.IsNullOrEmpty(this.TitleName))
                {
                    CustomMessageBox.Info("标题名称不得为空", "提示", "", this);
                    return;
                }

                // A true DialogResult tells the code that opened the dialog to read TitleName.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
