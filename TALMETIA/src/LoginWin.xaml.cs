using System.Windows;

namespace TALMETIA
{
    /// <summary>
    /// The start window (and the one a sign-out returns to): the portal sign-in; once it is
    /// through, the main window opens in its place.
    /// </summary>
    public partial class LoginWin : Window
    {
        public LoginWin()
        {
            InitializeComponent();
            loginCtrl.OnLoginClick += LoginCtrl_OnLoginClick;
        }

        private void LoginCtrl_OnLoginClick(object sender, DemoLoginEventArgs e)
        {
            new MainWindow().Show();
            Close();
        }
    }
}
