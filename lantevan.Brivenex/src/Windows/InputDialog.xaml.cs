/*
 * Asks one question and returns the typed text through Answer, which reads the text box live. OK
 * is refused while the text is empty.
 */
using System;
using System.Windows;
using SELMELIO.Windows;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// Interaction logic for InputDialog.xaml
    /// </summary>
    public partial class InputDialog : Window
    {
        public string Answer => txtAnswer.Text;
        public InputDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the default constructor, so the controls exist before the question and default
        /// answer are written.
        /// </summary>
        public InputDialog(string question, string defaultAnswer = "") : this()
        {
            lblQuestion.Content =TitleTb.Text= question;
            txtAnswer.Text = defaultAnswer;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Answer))
            {
                CustomMessageBox.Info("输入内容为空,请重新输入。", "确认", "取消",this);
                return;
            }
            DialogResult = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Selecting all first lets typing replace the default answer.
            txtAnswer.SelectAll();
            txtAnswer.Focus();
        }
    }
}
