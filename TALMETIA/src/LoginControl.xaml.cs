using System;
using System.Windows;
using System.Windows.Controls;
using TALMETIA.Mellara;

namespace TALMETIA
{
    /// <summary>
    /// The textbook portal's sign-in: the account and password are checked by the portal, which
    /// then gives the authorisation code; OnLoginClick tells the host, which signs the SDK in with
    /// LANTEVAN.AuthCode and LANTEVAN.User_id. OnLogoutClick tells it of the sign-out.
    /// </summary>
    public partial class LoginControl : UserControl
    {
        public event EventHandler<DemoLoginEventArgs> OnLoginClick;

        public event EventHandler<DemoLoginEventArgs> OnLogoutClick;

        public LoginControl()
        {
            InitializeComponent();
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            txtMsg.Text = string.Empty;
            CU.GetAccessToken();
            string result = CU.UserLogin(txtUserName.Text.Trim(), txtPassword.Password);
            if (result != "success")
            {
                txtMsg.Text = string.IsNullOrEmpty(result) ? "登录失败" : result;
                return;
            }
            if (CU.AuthCode() != "success")
            {
                txtMsg.Text = "获取授权码失败";
                return;
            }
            OnLoginClick?.Invoke(this, new DemoLoginEventArgs());
        }

        private void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            LANTEVAN.User_id = string.Empty;
            LANTEVAN.AuthCode = string.Empty;
            OnLogoutClick?.Invoke(this, new DemoLoginEventArgs());
        }
    }
}
