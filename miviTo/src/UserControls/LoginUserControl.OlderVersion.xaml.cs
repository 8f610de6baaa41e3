/*
 * Drives a WPF login panel. It checks typed credentials against a captcha drawn locally, sends the
 * login through LoginViewModel and handles the reply; it also handles phone binding, two-step
 * password recovery and channel selection. Captcha text and its id come from a background server
 * call in GetValidCode and are drawn on the UI thread; the id is sent with the next fetch and with
 * the login request. Replies return through the view model's LoginEventHandler to
 * WhenLoginDataBack, which either reports an error or passes the login data on and records the
 * user id in a local file. Panel switching is done by setting the view model's SelectMode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using miviTo.ViewModel;
using lantevan.sdk.sdkContext;
namespace miviTo.UserControls
{
    /// <summary>
    /// LoginUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUserControl : UserControl
    {
        public event EventHandler<EventArgs> OnLoginBackClick;
        public event EventHandler<EventArgs> OnLoginMiniClick;
        public event EventHandler<EventArgs> OnLoginReturnClick;
        /// <summary>
        /// Receives the login data, queued on the dispatcher, after a successful reply; when null,
        /// no one is told.
        /// </summary>
        public LoginSuccess LoginSuccessCallback = null;
        /// <summary>
        /// Layout that was active before SwitchToLanguageMode changed it. It stays null when only
        /// one layout is installed, so the focus-loss handlers then restore nothing.
        /// </summary>
        private System.Windows.Forms.InputLanguage currentLanguage = null;
        /// <summary>
        /// When true, btnLogin_Click skips all field and captcha checks and WhenLoginDataBack
        /// stores no user id. Clear and BtnLoginAsVisitor_Click set it together with the shared
        /// IsVisitorLogin parameter.
        /// </summary>
        public bool isVisitorLogin = false;
        private LoginViewModel loginViewModel = new LoginViewModel();
        public LoginViewModel LoginViewModel { get { return loginViewModel; } set { loginViewModel = value; } }
        public LoginUserControl()
        {
            // DataContext is set right after the XAML loads, so bindings use the same instance
            // that the handlers read through both this.DataContext and loginViewModel.
            InitializeComponent();
            this.DataContext = loginViewModel;
            this.Loaded += LoginControl_Loaded;
            this.IsVisibleChanged += LoginUserControl_IsVisibleChanged;
            // Every login reply, including the null/null connection-failure signal, arrives at
            // WhenLoginDataBack through this subscription.
            loginViewModel.LoginEventHandler += WhenLoginDataBack;
            loginViewModel.GetChannelList();
        }

        private void LoginUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any visibility change, in either direction, wipes the typed captcha and its tip so a
            // stale answer is never reused.
            loginViewModel.LocalImageCode = "";
            loginViewModel.LocalImageCodeTip = "";
            // Only a hidden-to-visible change fetches a captcha, and only while no id is held.
            // Because vCodeId is set only on a successful fetch, each showing retries until one
            // fetch succeeds.
            if ((bool)e.NewValue == true && (bool)e.OldValue == false)
            {
                if (!string.IsNullOrEmpty(vCodeId))
                    return;
                GetValidCode(true);
            }
        }

        private void LoginControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Reloads the remembered user ids from the file each time the control loads, so
            // deletions and saves from earlier sessions appear.
            this.ReSetData();
            loginViewModel.SelectChannelName = AppConstants.ChannelName;
            loginViewModel.VisitorVisibility = AppConstants.IsShowVisitor ? Visibility.Visible : Visibility.Collapsed;
            // Visitor and find-password buttons follow the channel flags held in AppConstants;
            // btnSelectChannelOk_Click updates the same two properties after a channel change.
            loginViewModel.FindButtonVisibility = AppConstants.IsEditable ? Visibility.Visible : Visibility.Collapsed;
        }

        private void WatermarkPasswordBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key press clears the field tips. Enter is marked handled before starting the
            // login, so the key does not also act on the box.
            loginViewModel.UserIdTips = "";
            loginViewModel.PasswordTips = "";
            loginViewModel.LocalImageCodeTip = "";
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                btnLogin_Click(sender, e);
            }
        }

        private void WatermarkTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                loginViewModel.UserIdTips = "";
                loginViewModel.PasswordTips = "";
                if (e.Key == Key.Return)
                {
                    // Enter works like Tab: focus moves to the next element in tab order, and the
                    // key is consumed.
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus != null)
                    {
                        keyboardFocus.MoveFocus(tRequest);
                    }
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
        }

        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            this.OnLoginBackClick?.Invoke(sender, null);
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // The local variable below hides the DataContext property. It names the same object as
            // loginViewModel unless the DataContext was replaced.
            if (!(this.DataContext is LoginViewModel))
                return;
            LoginViewModel DataContext = (LoginViewModel)this.DataContext;
            if (!this.isVisitorLogin)
            {
                // Checks run in order and stop at the first failure: user id, then password, then
                // typed captcha. Only one tip shows at a time.
                if (string.IsNullOrEmpty(DataContext.UserId))
                {
                    DataContext.UserIdTips = "请输入用户名";
                    return;
                }
                if (string.IsNullOrEmpty(DataContext.Password))
                {
                    DataContext.PasswordTips = "请输入密码";
                    return;
                }
                if (string.IsNullOrEmpty(DataContext.LocalImageCode))
                {
                    DataContext.LocalImageCodeTip = "请输入验证码";
                    return;
                }
                // The typed captcha must match the locally drawn text, ignoring case; for example
                // "aB3x" matches "AB3X". On a mismatch the entry is cleared and a new local
                // captcha is fetched.
                if (!DataContext.LocalImageValidCode.Equals(DataContext.LocalImageCode, StringComparison.OrdinalIgnoreCase))
                {
                    DataContext.LocalImageCodeTip = "输入验证码不正确，请重新输入";
                    loginViewModel.LocalImageCode = "";
                    GetValidCode(true);
                    return;
                }
                DataContext.LocalImageCodeTip = "";
            }

            try
            {
                // The server captcha text and id fetched by GetValidCode go with both paths. The
                // visitor path sends fixed values instead of the typed id and password.
                if (this.isVisitorLogin)
                    DataContext.GetUserInfoAsync("DtmTestUser", "VISITOR_PASSWORD", code, vCodeId);
                else
                    DataContext.GetUserInfoAsync(DataContext.UserId, DataContext.Password, code, vCodeId);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
        }

        private void WhenLoginDataBack(object o, LoginResultModelEvent e)
        {
            // A null sender together with null event args is the view model's signal that the
            // server could not be reached; no captcha refresh follows in this case.
            if (o == null && e == null)
            {
                loginViewModel.LocalImageCode = "";
                loginViewModel.LocalImageCodeTip = "";
                SELMELIO.Windows.CustomMessageBox.Info("登录失败:与服务器连接失败。", "确定", "", null, WindowStartupLocation.CenterOwner);
                return;
            }
            var result = e.ResultModel;
            // Any reply that is missing or has a State other than "500110" counts as a failure.
            // Known states get their own message, and the rest are logged with the state in
            // brackets.
            if (result == null || result.State != "500110")
            {
                loginViewModel.LocalImageCode = "";
                loginViewModel.LocalImageCodeTip = "";
                string ShowMsg = "登录失败." + $"[{result?.State}]";
                if (result?.State == "501082")
                    ShowMsg = "登录失败，用户已过期。";
                else if (result?.State == "501098")
                    ShowMsg = "登录失败，渠道已过期。";
                else if (result?.State == "500200")
                    ShowMsg = "登录失败，用户名或密码错误。";
                else if (result?.State == "500204")
                    ShowMsg = "登录失败，验证码错误。";
                else if (result?.State == "500401")
                    ShowMsg = "登录失败，验证码已过期。";
                else if (result?.State == "500402")
                    ShowMsg = "登录失败，用户已锁定。";
                else
                {
                    SELMELIO.Logs.LogHelper.Instance.Error("登录失败." + $"[{result?.State}]");
                    ShowMsg = result == null ? "登录失败，请检查网络后重试。" : result.State != "500110" ? "登录失败，用户名或密码错误。" : "登录失败，请联系管理员。";
                }
                // After the message box closes, a fresh captcha is fetched so the next try does
                // not reuse a consumed one.
                SELMELIO.Windows.CustomMessageBox.Info(ShowMsg, "确定", "", null, WindowStartupLocation.CenterOwner);
                GetValidCode(true);
                return;
            }
            string currUserId = loginViewModel.UserId;
            // The login data returned by the server is given the typed password and the AutoLogin
            // choice before the callback, which receives it later through the dispatcher queue.
            result.LoginData.AutoLogin = loginViewModel.AutoLogin;
            result.LoginData.Password = loginViewModel.Password;
            this.Dispatcher.BeginInvoke(new Action(() => {
                this.LoginSuccessCallback?.Invoke(result.LoginData);
            }));

            // Visitor logins stop here, so the visitor identity never enters the remembered list
            // or the file.
            if (isVisitorLogin)
                return;
            var dataSource = comboxUserId.ItemsSource as List<string>;
            // If the bound list exists and lacks the id, the id goes to the front. Otherwise the
            // list is reread from the file and the id is inserted there if missing. For example,
            // with [b, c] and user a, the list becomes [a, b, c].
            if (dataSource != null && !dataSource.Contains(currUserId))
            {
                dataSource.Insert(0, currUserId);
            }
            else
            {
                dataSource = GetUserLst();
                if (!dataSource.Contains(currUserId))
                    dataSource.Insert(0, currUserId);
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A plain List raises no change notifications, so ItemsSource is cleared and set
                // again to force the ComboBox to rebuild its items.
                comboxUserId.ItemsSource = null;
                comboxUserId.ItemsSource = dataSource;
            }));

            // The whole list is written back, keeping the order with the latest new user first.
            SaveUserInfo(dataSource);
        }

        private void userName_GotFocus(object sender, RoutedEventArgs e)
        {
            loginViewModel.UserIdTips = "";
            loginViewModel.PasswordTips = "";
            // Entering the user box switches input to the en-US layout; userPassword_LostFocus
            // later restores the layout saved here.
            SwitchToLanguageMode();
        }

        private void userPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            if (currentLanguage != null)
                System.Windows.Forms.InputLanguage.CurrentInputLanguage = currentLanguage;
        }

        private void SwitchToLanguageMode(string languageCode = "en-US")
        {
            // With a single installed layout there is nothing to switch to, and currentLanguage is
            // left untouched.
            if (System.Windows.Forms.InputLanguage.InstalledInputLanguages.Count == 1)
                return;
            currentLanguage = System.Windows.Forms.InputLanguage.CurrentInputLanguage;
            System.Windows.Forms.InputLanguage _newLanguage = System.Windows.Forms.InputLanguage.FromCulture(new CultureInfo(languageCode));
            // The layout is changed only when one for the requested culture is installed;
            // otherwise the current layout stays.
            if (System.Windows.Forms.InputLanguage.InstalledInputLanguages.Contains(_newLanguage))
            {
                System.Windows.Forms.InputLanguage.CurrentInputLanguage = _newLanguage;
            }
        }

        private void btnUserDel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The row's delete button carries the user id in its Tag. After confirmation that
                // id is removed, the list is rebound and the file is rewritten. Exceptions, such
                // as a missing Tag, are only logged.
                bool Result = SELMELIO.Windows.CustomMessageBox.Question(" 确认要删除该用户的登录记录吗？", "确定", "取消", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                if (!Result)
                    return;
                var dataSource = comboxUserId.ItemsSource as List<string>;
                var btn = sender as SELMELIO.Controls.IconButton;
                dataSource.Remove(btn.Tag.ToString());
                comboxUserId.ItemsSource = null;
                comboxUserId.ItemsSource = dataSource;
                SaveUserInfo(dataSource);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("从下拉列表删除用户资源失败！" + ex.ToString());
            }
        }

        private void SaveUserInfo(List<string> lstUser)
        {
            try
            {
                // The file is opened with append false, so it is overwritten with one id per line,
                // in list order.
                using (StreamWriter lstWriter = new StreamWriter(SELMELIO.LantevanUtility.LantevanPathHelper.GetUserInfoFilePath(), false))
                {
                    foreach (var item in lstUser)
                    {
                        lstWriter.WriteLine(item);
                    }
                    lstWriter.Close();
                    lstWriter.Dispose();
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("保存用户信息文件失败。" + ex.ToString());
            }
        }

        private void comboxUserId_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus != null)
                    {
                        keyboardFocus.MoveFocus(tRequest);
                    }
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error(ex);
            }
        }

        private List<string> GetUserLst()
        {
            List<string> lstUser = new List<string>();
            try
            {
                string usersPath = SELMELIO.LantevanUtility.LantevanPathHelper.GetUserInfoFilePath();
                // When the file is missing, an empty list is returned. Lines are trimmed, and
                // blank or repeated ids are skipped, keeping first-seen order; for example "a", "
                // a ", "", "b" gives [a, b].
                if (File.Exists(usersPath))
                {
                    using (StreamReader lstReader = new StreamReader(usersPath))
                    {
                        while (!lstReader.EndOfStream)
                        {
                            string UserId = lstReader.ReadLine()?.Trim();
                            if (!string.IsNullOrEmpty(UserId))
                                if (!lstUser.Contains(UserId))
                                    lstUser.Add(UserId);
                        }
                        lstReader.Close();
                        lstReader.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("读取用户信息文件失败。" + ex.ToString());
            }
            return lstUser;
        }

        public void ReSetData()
        {
            comboxUserId.ItemsSource = GetUserLst();
        }

        private void btnMinimized_Click(object sender, RoutedEventArgs e)
        {
            this.OnLoginMiniClick?.Invoke(sender, e);
        }

        internal void Clear()
        {
            // Resets both the shared visitor flag and the local one, and drops the password, so
            // the next login starts as a normal user login.
            SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsVisitorLogin = false;
            this.isVisitorLogin = false;
            this.loginViewModel.Password = "";
        }

        private void comboxUserId_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking another remembered user clears the password, so one account's password is
            // never sent with a different id.
            loginViewModel.Password = "";
        }

        private void BtnLoginAsVisitor_Click(object sender, RoutedEventArgs e)
        {
            // Both flags are set before reusing btnLogin_Click, which is what makes it skip
            // validation and send the visitor credentials.
            this.isVisitorLogin = true;
            SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsVisitorLogin = true;
            this.btnLogin_Click(sender, e);
        }

        private void btnBindReturn_Click(object sender, RoutedEventArgs e)
        {
            loginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
            // The return event carries the string "1" as sender here, but null after a successful
            // bind, so handlers can tell the two exits apart.
            this.OnLoginReturnClick?.Invoke("1", null);
        }

        private void btnBindSubmit_Click(object sender, RoutedEventArgs e)
        {
            loginViewModel.PhoneNumberTip = "";
            loginViewModel.CodeTip = "";
            // The phone box text must be an optional leading 0, then 13–19, then nine digits; for
            // example 13912345678 passes, and 12912345678 and 1391234567 fail. The request itself
            // sends the view model's PhoneNumber.
            if (string.IsNullOrEmpty(tb_bindNum.Text.Trim()))
            {
                loginViewModel.PhoneNumberTip = "请输入要绑定的手机号码";
                return;
            }
            else if (!Regex.IsMatch(tb_bindNum.Text.Trim(), @"^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                loginViewModel.PhoneNumberTip = "请输入正确的手机号";
                return;
            }
            if (string.IsNullOrEmpty(loginViewModel.Code))
            {
                loginViewModel.CodeTip = "请输入验证码";
                return;
            }
            // The binding request runs on a worker thread. Every view-model and UI update goes
            // back through Dispatcher.BeginInvoke.
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                var result = PersonalInfoBaseViewModel.BindPhone(this.loginViewModel.PhoneNumber, this.loginViewModel.Code, "2");
                if (result)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // On success the shared parameters record the bound phone. The panel then
                        // returns to login and fetches a new local captcha.
                        SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.PhoneNumber = loginViewModel.PhoneNumber;
                        SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsBindPhone = true;
                        loginViewModel.CodeTip = "";
                        loginViewModel.PhoneNumberTip = "";
                        SELMELIO.Windows.CustomMessageBox.Info("手机号绑定成功,欢迎您的使用", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                        OnLoginReturnClick?.Invoke(null, null);
                        this.loginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
                        GetValidCode(true);
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // On failure the error text is written into the Code field itself, not
                        // into CodeTip.
                        loginViewModel.Code = "绑定失败：" + PersonalInfoBaseViewModel.ErrorMsg;
                    }));
                }
            });
        }

        private void btnGetCode_Click(object sender, RoutedEventArgs e)
        {
            loginViewModel.CodeTip = "";
            loginViewModel.PhoneNumberTip = "";
            // Uses the same phone check as btnBindSubmit_Click before asking the server, with mode
            // "1" and an empty code.
            if (string.IsNullOrEmpty(tb_bindNum.Text.Trim()))
            {
                loginViewModel.PhoneNumberTip = "请输入要绑定的手机号码";
                return;
            }
            else if (!Regex.IsMatch(tb_bindNum.Text.Trim(), @"^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                loginViewModel.PhoneNumberTip = "请输入正确的手机号";
                return;
            }
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                var result = PersonalInfoBaseViewModel.BindPhone(this.loginViewModel.PhoneNumber, "", "1");
                if (result)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Submit is enabled only after the code request succeeds, and the
                        // btnAnimation storyboard from the control's resources is started; a
                        // failed request disables Submit again.
                        this.btnBindSubmit.IsEnabled = true;
                        loginViewModel.PhoneNumberTip = "";
                        var anim = this.Resources["btnAnimation"] as Storyboard;
                        anim.Begin();
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loginViewModel.PhoneNumberTip = PersonalInfoBaseViewModel.ErrorMsg;
                        this.btnBindSubmit.IsEnabled = false;
                    }));
                }
            });           
        }

        private void tb_bindNum_LostFocus(object sender, RoutedEventArgs e)
        {
            ClearTips();
        }

        private void ClearTips()
        {
            loginViewModel.PasswordTips = string.Empty;
            loginViewModel.UserIdTips = string.Empty;
            loginViewModel.PhoneNumberTip = string.Empty;
            loginViewModel.CodeTip = string.Empty;
            loginViewModel.SendMessageTip = "";
            loginViewModel.VerificationCodeTip = "";
            loginViewModel.ResetCodeTip = "";
            loginViewModel.ResetCodeSecondTip = "";
            loginViewModel.GetBackIdTip = string.Empty;
            loginViewModel.TestCodeTip = string.Empty;
            loginViewModel.LocalImageCodeTip = string.Empty;
        }

        private void tb_bindCode_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearTips();
        }

        private void btnFindNext_Click(object sender, RoutedEventArgs e)
        {
            // The recovery captcha is compared to CurValidCode ignoring case under the current
            // culture. A mismatch refreshes the captcha image on the recovery page, not the login
            // one.
            if (string.IsNullOrEmpty(loginViewModel.GetBackId))
            {
                loginViewModel.GetBackIdTip = "账号不能为空";
                return;
            }
            if (string.IsNullOrEmpty(loginViewModel.TestCode))
            {
                loginViewModel.TestCodeTip = "请输入验证码";
                return;
            }
            else if (!loginViewModel.TestCode.Equals(loginViewModel.CurValidCode, StringComparison.CurrentCultureIgnoreCase))
            {
                loginViewModel.TestCodeTip = "验证码错误请重新输入";
                GetValidCode();
                return;
            }
            // The account must have a bound phone before FindPwd is called with mode "1". If that
            // call returns false, no tip is set and the page does not change.
            if (PersonalInfoBaseViewModel.CheckBindPhone(loginViewModel.GetBackId))
            {
                if (PersonalInfoBaseViewModel.FindPwd(loginViewModel.GetBackId, "", "1", ""))
                {
                    // The recovery phone is kept both in the shared static and in the view model,
                    // because the second page reads it from the view model.
                    PersonalInfoBaseViewModel.ResetPhone = loginViewModel.GetBackId;
                    loginViewModel.ResetPhone = PersonalInfoBaseViewModel.ResetPhone;
                    loginViewModel.SendMessageTip = PersonalInfoBaseViewModel.ErrorMsg;
                    loginViewModel.SelectMode = LoginSelectModelEnum.SelectFindPasswordSecond;
                }
            }
            else
            {
                loginViewModel.GetBackIdTip = PersonalInfoBaseViewModel.ErrorMsg;
            }
        }

        private void btn_FindReturn_Click(object sender, RoutedEventArgs e)
        {
            loginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
        }

        private void imageValidCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GetValidCode();
        }

        internal string vCodeId = string.Empty;
        private string code = String.Empty;
        /// <summary>
        /// Builds four-character complex captcha images. The server text and id are fetched off the
        /// UI thread, and the image is drawn afterwards on the UI thread. isLocalLoginCode selects
        /// the login image and LocalImageValidCode; otherwise the recovery image and CurValidCode
        /// are used.
        /// </summary>
        internal void GetValidCode(bool isLocalLoginCode = false)
        {
            var validCode = new SELMELIO.Utilities.ValidCodeHelper(4, SELMELIO.Utilities.ValidCodeHelper.CodeType.ComplexValidCode);
            bool isSuccess = false;
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                // The current vCodeId is sent with each request. Only a reply with statusCode
                // "500110" updates code and vCodeId and marks the fetch as successful.
                var result = PersonalInfoBaseViewModel.GetVerifyCode(vCodeId);
                if (result == null || result.statusCode != "500110")
                    return;
                this.code = result.dataMap.verifyCode;
                this.vCodeId = result.dataMap.v;
                isSuccess = true;
            }).ContinueWith((t) => {
                if (isSuccess)
                {
                    this.Dispatcher.Invoke(new Action(() => {
                        LoginViewModel DataContext = (LoginViewModel)this.DataContext;
                        // The image shows the server-supplied text. The helper's CheckCode is then
                        // stored as the expected answer that the login and recovery checks compare
                        // against.
                        var stream = validCode.CreateCheckCodeImage(this.code);
                        if (stream == null)
                        {
                            DataContext.LocalImageCodeTip = "获取验证码失败，请重试";
                            return;
                        }
                        if (isLocalLoginCode)
                        {
                            this.imageLocalValidCode.Source = System.Windows.Media.Imaging.BitmapFrame.Create(stream);
                            DataContext.LocalImageValidCode = validCode.CheckCode;
                        }
                        else
                        {
                            this.imageValidCode.Source = System.Windows.Media.Imaging.BitmapFrame.Create(stream);
                            DataContext.CurValidCode = validCode.CheckCode;
                        }
                    }), System.Windows.Threading.DispatcherPriority.Render);
                    
                }
            });
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            loginViewModel.SelectMode = LoginSelectModelEnum.SelectFindPassword;
            // The recovery page opens with a newly fetched captcha on its own image.
            GetValidCode();
        }

        private void btnFindSecondNext_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order: SMS code, new password, its repeat, then that both entries
            // match. Each failure sets one tip and stops.
            if (string.IsNullOrEmpty(loginViewModel.VerificationCode))
            {
                loginViewModel.VerificationCodeTip = "验证码不能为空";
                return;
            }
            if (string.IsNullOrEmpty(loginViewModel.ResetCode))
            {
                loginViewModel.ResetCodeTip = "新密码不能为空";
                return;
            }
            if (string.IsNullOrEmpty(loginViewModel.ResetCodeAgain))
            {
                loginViewModel.ResetCodeSecondTip = "再次输入新密码不能为空";
                return;
            }
            if (loginViewModel.ResetCode != loginViewModel.ResetCodeAgain)
            {
                loginViewModel.ResetCodeTip = "两次密码输入不一致，请重新输入";
                return;
            }
            // The lookaheads require a digit, a letter, and a non-alphanumeric character after at
            // least one printable ASCII character, and the pattern then needs 8–20 characters. For
            // example "abc12345!" passes, and "abc12345" fails for lack of a symbol.
            Regex reg = new Regex(@"
            (?=.*[0-9])                     #必须包含数字
            (?=.*[a-zA-Z])                  #必须包含小写或大写字母
            (?=([\x21-\x7e]+)[^a-zA-Z0-9])  #必须包含特殊符号
            .{8,20}                         #至少8个字符，最多20个字符
            ", RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);
            if (!reg.IsMatch(loginViewModel.ResetCode))
            {
                loginViewModel.ResetCodeTip = "新密码由8-20个字符组成，必须同时包含字母、数字、符号";
                return;
            }
            if (string.IsNullOrEmpty(loginViewModel.ResetPhone))
            {
                loginViewModel.VerificationCodeTip = "没有获取到当前的手机号";
                return;
            }
            // Recovery takes two server steps: mode "2" checks the phone and SMS code, then mode
            // "3" sends the new password after PasswordBase64Encode has been applied twice.
            if (PersonalInfoBaseViewModel.FindPwd(loginViewModel.ResetPhone, loginViewModel.VerificationCode, "2", ""))
            {
                if (PersonalInfoBaseViewModel.FindPwd(loginViewModel.ResetPhone, loginViewModel.VerificationCode, "3", loginViewModel.PasswordBase64Encode(loginViewModel.PasswordBase64Encode(loginViewModel.ResetCode))))
                {
                    // After a reset, tips are cleared, the panel returns to login, and a fresh
                    // login captcha is fetched.
                    SELMELIO.Windows.CustomMessageBox.Info("密码已重置，请重新登录。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                    ClearTips();
                    loginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
                    GetValidCode(true);
                }
                else
                {
                    loginViewModel.VerificationCodeTip = "找回密码失败：" + PersonalInfoBaseViewModel.ErrorMsg;
                }
            }
            else
            {
                loginViewModel.VerificationCodeTip = "手机号和验证码不匹配，请重试。";
            }
        }

        private void btn_FindSecondReturn_Click(object sender, RoutedEventArgs e)
        {
            // Going back clears the second page's inputs and tips, so returning to it later starts
            // empty.
            loginViewModel.SendMessageTip = "";
            loginViewModel.VerificationCode = "";
            loginViewModel.VerificationCodeTip = "";
            loginViewModel.ResetCode = "";
            loginViewModel.ResetCodeTip = "";
            loginViewModel.ResetCodeAgain = "";
            loginViewModel.ResetCodeSecondTip = "";
            loginViewModel.SelectMode = LoginSelectModelEnum.SelectFindPassword;
        }

        private void btnSelectChannel_Click(object sender, RoutedEventArgs e)
        {
            // The channel list is reloaded each time the picker opens.
            this.gridSelectChannel.Visibility = Visibility.Visible;
            loginViewModel.GetChannelList();
        }

        private void btnSelectChannelOk_Click(object sender, RoutedEventArgs e)
        {
            // The first channel marked Selected is used; one without a ClientId is treated as no
            // selection.
            ChannelModel selectChanel = loginViewModel.ChannelModels.Where(c => c.Selected == true).FirstOrDefault();
            if (selectChanel == null || string.IsNullOrEmpty(selectChanel.ClientId))
            {
                SELMELIO.Windows.CustomMessageBox.Info("请选择账户渠道", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }
            try
            {
                // All five settings are written to the config before any state in memory changes.
                // If a write throws, the picker stays open and the running values stay as they
                // were.
                SELMELIO.SelvaRa.Common.ConfigHelper.UpdateKeyValue("AuthoriseType", selectChanel.AuthoriseType, false);
                SELMELIO.SelvaRa.Common.ConfigHelper.UpdateKeyValue("AppKey", selectChanel.ClientId, false);
                SELMELIO.SelvaRa.Common.ConfigHelper.UpdateKeyValue("ChannelName", selectChanel.ChannelName, false);
                // Channel flags use "1" for true; any other value, null included, becomes false.
                SELMELIO.SelvaRa.Common.ConfigHelper.UpdateKeyValue("IsEditable", selectChanel.IsEdit == "1" ? "true" : "false", false);
                SELMELIO.SelvaRa.Common.ConfigHelper.UpdateKeyValue("IsShowVisitor", selectChanel.IsShowVisitor == "1" ? "true" : "false", false);
            }
            catch
            {
                SELMELIO.Windows.CustomMessageBox.Info("保存失败，请重试。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }
            this.gridSelectChannel.Visibility = Visibility.Collapsed;
            loginViewModel.SelectChannelName = selectChanel.ChannelName; 
            // Memory is updated to match what was just saved, and the visible buttons follow.
            // Finally the SDK is reinitialised with the new client id.
            AppConstants.CLIENT_ID = selectChanel.ClientId;
            AppConstants.IsEditable = selectChanel.IsEdit == "1" ? true : false;
            AppConstants.IsShowVisitor = selectChanel.IsShowVisitor == "1" ? true : false;
            AppConstants.IsSectionAuthorise = selectChanel.AuthoriseType == "1" ? true : false;
            loginViewModel.VisitorVisibility = AppConstants.IsShowVisitor ? Visibility.Visible : Visibility.Collapsed;
            loginViewModel.FindButtonVisibility = AppConstants.IsEditable ? Visibility.Visible : Visibility.Collapsed;
            SDKContext.Instance.ReInit(selectChanel.ClientId);
        }

        private void btnSelectChannelReturn_Click(object sender, RoutedEventArgs e)
        {
            this.gridSelectChannel.Visibility = Visibility.Collapsed;
        }

        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A copy of the wheel event with the same delta is raised as a bubbling MouseWheel on
            // listBox_channel. The original event is not marked handled.
            var arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            arg.RoutedEvent = MouseWheelEvent;
            arg.Source = sender;

            listBox_channel.RaiseEvent(arg);
        }     

        private void imageLocalValidCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GetValidCode(true);
        }

        private void tb_localCode_GotFocus(object sender, RoutedEventArgs e)
        {
            // The captcha box uses the same en-US layout switch as the user box;
            // tb_localCode_LostFocus restores the saved layout.
            this.SwitchToLanguageMode();
            this.ClearTips();
        }

        private void tb_localCode_LostFocus(object sender, RoutedEventArgs e)
        {
            if (currentLanguage != null)
                System.Windows.Forms.InputLanguage.CurrentInputLanguage = currentLanguage;
        }

        private void tb_localCode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            loginViewModel.UserIdTips = "";
            loginViewModel.PasswordTips = "";
            loginViewModel.LocalImageCodeTip = "";
            // Enter in the captcha box starts the login, the same way as in the password box.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                btnLogin_Click(sender, e);
            }
        }
    }
}
