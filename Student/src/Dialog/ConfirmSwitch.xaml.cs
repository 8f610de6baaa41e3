using System.Windows;

namespace Student.Dialog
{
    /// <summary>
    /// Asks whether to switch to the account sign-in (the scanned or typed account is not bound);
    /// IsConfirm is the answer.
    /// </summary>
    public partial class ConfirmSwitch : Window
    {
        public bool IsConfirm { get; private set; }

        public ConfirmSwitch()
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
