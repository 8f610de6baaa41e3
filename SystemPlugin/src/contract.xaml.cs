/*
 * Single-instance contact window. Clicking its text block starts a mailto link, which the shell
 * hands to the default mail program, and the close button closes the window.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace SystemPlugin
{
    /// <summary>
    /// Contract.xaml 的交互逻辑
    /// </summary>
    public partial class Contract : Window
    {

        private static Contract window;

        /// <summary>
        /// Shows the window, the open one when there is one.
        /// </summary>
        public static void ShowWindow()
        {
            // A closed window fails IsLoaded, so a fresh one is made; otherwise the same window is
            // shown and activated.
            if (window == null || !window.IsLoaded)
                window = new Contract();
            window.Show();
            window.Activate();
        }
        public Contract()
        {
            InitializeComponent();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("mailto:helpdesk@contact.example");
        }
    }
}
