/*
 * Modal yes/no prompt that shows a given message and records in result whether the user accepted.
 * Its size is scaled from a 600 by 665 design to the primary screen.
 */
using System.Windows;

namespace SystemPlugin
{
    /// <summary>
    /// AuthorizeWin.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorizeWin : Window
    {
        /// <summary>
        /// Stays false unless the yes button closes the window, so closing the window or refusing
        /// both read as a refusal to the caller.
        /// </summary>
        public bool result = false;
        public AuthorizeWin(string msg)
        {
            InitializeComponent();
            txt.Text = "       " + msg;
        }
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            result = true;
            this.Close();
        }
        private void BtnNO_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            Size size = SizeHelper.SetSizeByScreen(600, 665);
            this.Width = size.Width;
            this.Height = size.Height;
        }
    }
}
