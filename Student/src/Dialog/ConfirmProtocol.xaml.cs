using System.Windows;

namespace Student.Dialog
{
    /// <summary>
    /// Asks the user to accept the agreements before signing in; IsConfirm is the answer.
    /// </summary>
    public partial class ConfirmProtocol : Window
    {
        public bool IsConfirm { get; private set; }

        public ConfirmProtocol()
        {
            InitializeComponent();
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            IsConfirm = true;
            Close();
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
