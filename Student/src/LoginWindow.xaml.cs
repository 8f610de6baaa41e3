using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Student.Util;

namespace Student
{
    /// <summary>
    /// The sign-in window: account and password, phone and SMS code, or a QR code.
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looks for a new version and the new-student channel; a partner's parameter signs in at
        /// once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Run(() => AppViewModel.Login.CheckUpdateExNew());
            AppViewModel.Login.ShowButton();
            if (!string.IsNullOrEmpty(LoginApi.Thirdpartyparameter))
                AppViewModel.Login.ThirdpartyDologin();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
