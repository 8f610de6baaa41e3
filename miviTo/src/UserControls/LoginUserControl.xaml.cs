/*
 * Drives a WPF login panel with several modes: account login guarded by a local image captcha,
 * visitor login, login by phone and SMS code, phone binding, a two-step password reset, and
 * choosing an account channel. Button handlers check input and write messages into tip properties
 * on the shared LoginViewModel, which is also the DataContext. They then call the view model or
 * PersonalInfoBaseViewModel, often on a worker thread, and marshal results back through the
 * Dispatcher. Account logins finish in WhenLoginDataBack through the view model's
 * LoginEventHandler; phone logins finish in HandlePhoneNumLogin. The code and vCodeId fields carry
 * the latest server captcha from GetValidCode into every login request. Remembered user names are
 * kept in a plain text file and phone numbers in a JSON file beside it.
 */
using SELMELIO.Attributes;
using SELMELIO.Controls;
using SELMELIO.DataAnalytics;
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Common;
using SELMELIO.ZalreMex.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Newtonsoft.Json;
using lantevan.sdk.context;
using lantevan.sdk.sdkContext;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using miviTo.ViewModel;

namespace miviTo.UserControls
{
    /// <summary>
    /// LoginUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUserControl : UserControl
    {
        /// <summary>
        /// 登录按钮回调方法
        /// </summary>
        public Action<Tuple<int, DemoLoginModel>> OnLoginReturnClick;
        /// <summary>
        /// 登录成功后的回调
        /// </summary>
        public LoginSuccess LoginSuccessCallback;
        /// <summary>
        /// 登录失败回调
        /// </summary>
        public Action<string> LoginFailCallback;
        /// <summary>
        /// Raised by btnReturn_Click with null event args, so handlers must not read the args.
        /// </summary>
        public event System.EventHandler<EventArgs> OnLoginBackClick;
        /// <summary>
        /// Login data from the last successful login. btnLogin_Click, ReSetData and Clear set it to
        /// null. The phone-binding handlers pass it on through OnLoginReturnClick.
        /// </summary>
        DemoLoginModel mDemoLoginModel = null;
        public event System.EventHandler<EventArgs> OnLoginMiniClick;
        /// <summary>
        /// Exposes the same instance that the constructor sets as DataContext. Assigning a new
        /// instance here does not change DataContext or move the LoginEventHandler subscription.
        /// </summary>
        public LoginViewModel LoginViewModel { get => loginViewModel; set => loginViewModel = value; }
        /// <summary>
        /// Created with the control, so the constructor can bind it and subscribe to it before any
        /// handler runs.
        /// </summary>
        private LoginViewModel loginViewModel = new LoginViewModel();

        #region 第三方登录
        /// <summary>
        /// Countdown animation shown after an SMS code is sent. It is looked up once in the
        /// constructor and may be null if the resource is not found.
        /// </summary>
        Storyboard _smsCodeWaittingAnimation;
        #endregion

        #region 登录参数
        /// <summary>
        /// 图片验证码ID
        /// </summary>
        internal string vCodeId = string.Empty;
        /// <summary>
        /// 图片验证码字符串
        /// </summary>
        private string code = string.Empty;
        #endregion

        /// <summary>
        /// Wires the control to its view model and events. This must happen before the control is
        /// loaded or shown, because the Loaded and IsVisibleChanged handlers and the login result
        /// handler depend on it.
        /// </summary>
        public LoginUserControl()
        {
            InitializeComponent();
            // btnLogin_Click and GetValidCode cast DataContext back to LoginViewModel. Setting it
            // here keeps those casts pointing at this field's instance.
            this.DataContext = loginViewModel;

            this.Loaded += LoginControl_Loaded;
            this.IsVisibleChanged += LoginUserControl_IsVisibleChanged;
            loginViewModel.LoginEventHandler += WhenLoginDataBack;
            // TryFindResource returns null instead of throwing when the key is missing, which is
            // why the SMS handlers use ?. on this field.
            _smsCodeWaittingAnimation = TryFindResource("PhoneCodeAnimation") as Storyboard;
        }

        /// <summary>
        /// Clears the captcha entry and its tip on every visibility change. On the
        /// hidden-to-visible change it requests a new login captcha only while vCodeId is still
        /// empty, so a control shown again after its first captcha keeps the existing image.
        /// </summary>
        private void LoginUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            loginViewModel.LocalImageCode = "";
            loginViewModel.LocalImageCodeTip = "";
            // Fires only on a false-to-true change. A true-to-true notification would not trigger
            // a second request.
            if ((bool)e.NewValue && (!(bool)e.OldValue))
            {
                if (!string.IsNullOrEmpty(this.vCodeId))
                {
                    return;
                }
                this.GetValidCode(true);
            }
        }

        /// <summary>
        /// Runs on each Loaded event, not only the first. The user and phone lists are reloaded
        /// from disk and the channel-dependent buttons are refreshed from AppConstants.
        /// </summary>
        private void LoginControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ReSetData();

            // The visitor and find-password buttons follow the channel flags that
            // btnSelectChannelOk_Click also updates.
            loginViewModel.SelectChannelName = AppConstants.ChannelName;
            loginViewModel.VisitorVisibility = AppConstants.IsShowVisitor ? Visibility.Visible : Visibility.Collapsed;
            loginViewModel.FindButtonVisibility = AppConstants.IsEditable ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 密码输入框按回车键不起作用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WatermarkPasswordBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key press in the password box clears the user, password and captcha tips, so
            // stale errors disappear as soon as the user edits.
            this.loginViewModel.UserIdTips = "";
            this.loginViewModel.PasswordTips = "";
            this.loginViewModel.LocalImageCodeTip = "";
            if (e.Key == Key.Enter)
            {// 判断是否是回车键
                e.Handled = true;//这样回车键就不会起作用
            }
        }

        /// <summary>
        /// Enter in the user name box moves focus to the next control instead of submitting.
        /// Exceptions from the focus move are only logged.
        /// </summary>
        private void WatermarkTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                this.loginViewModel.UserIdTips = "";
                this.loginViewModel.PasswordTips = "";
                if (e.Key == Key.Enter)
                {
                    // 创建TraversalRequest类的实例，该类的参数是定义焦点跳转方向的枚举
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    // Keyboard.FocusedElement can be a non-UIElement or null, so the cast is
                    // checked before the focus is moved.
                    UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus != null)
                    {
                        keyboardFocus.MoveFocus(tRequest);
                    }
                    //这样回车键就不会起作用
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Passes null as EventArgs to OnLoginBackClick subscribers.
            OnLoginBackClick?.Invoke(sender, null);
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // The previous login result is dropped before validation, so a failed or rejected
            // attempt leaves no stale model for the binding handlers.
            mDemoLoginModel = null;
            // Guards the cast below. If DataContext was replaced with another type, the click does
            // nothing.
            if (!(this.DataContext is LoginViewModel))
            {
                return;
            }
            LoginViewModel loginViewModel = (LoginViewModel)this.DataContext;
            // Visitor logins skip every field check and the local captcha comparison.
            if (!this.isVisitorLogin)
            {
                if (string.IsNullOrEmpty(loginViewModel.UserId))
                {
                    loginViewModel.UserIdTips = "用户名不能为空";
                    return;
                }
                if (string.IsNullOrEmpty(loginViewModel.Password))
                {
                    loginViewModel.PasswordTips = "密码不能为空";
                    return;
                }
                if (string.IsNullOrEmpty(loginViewModel.LocalImageCode))
                {
                    loginViewModel.LocalImageCodeTip = "验证码不能为空";
                    return;
                }
                // Compares the typed captcha with LocalImageValidCode, which GetValidCode(true)
                // set from the rendered image. The comparison is ordinal and case-insensitive:
                // "aB3x" matches "AB3X". A mismatch clears the entry and requests a new captcha.
                if (!loginViewModel.LocalImageValidCode.Equals(loginViewModel.LocalImageCode, StringComparison.OrdinalIgnoreCase))
                {
                    loginViewModel.LocalImageCodeTip = "输入验证码不正确，请重新输入";
                    this.loginViewModel.LocalImageCode = "";
                    this.GetValidCode(true);
                    return;
                }
                loginViewModel.LocalImageCodeTip = "";
            }
            try
            {
                // Both branches send the code and vCodeId fields taken from the last GetValidCode
                // call. The result arrives later through LoginEventHandler in WhenLoginDataBack,
                // not as a return value.
                if (this.isVisitorLogin)
                {
                    loginViewModel.GetUserInfoAsync("DtmTestUser", "<VISITOR_PASSWORD>", code, vCodeId);
                }
                else
                {
                    loginViewModel.GetUserInfoAsync(loginViewModel.UserId, loginViewModel.Password, code, vCodeId);
                }
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while the call is being started are caught here. Failures
                // reported later arrive in WhenLoginDataBack.
                MessageBox.Show(ex.ToString());
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 登录信息返回
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void WhenLoginDataBack(object o, LoginResultModelEvent e)
        {
            // Both arguments null is treated as a lost server connection. Here the visitor flag is
            // cleared and a message is shown, but the captcha is not renewed and LoginFailCallback
            // is not invoked.
            if ((o == null) && (null == e))
            {
                // A failed visitor login leaves no visitor flag for the next login.
                CommonParamter.Instance.IsVisitorLogin = isVisitorLogin = false;
                this.loginViewModel.LocalImageCode = "";
                this.loginViewModel.LocalImageCodeTip = "";
                CustomMessageBox.Info("登录失败:与服务器连接失败。", "确定", "", null, WindowStartupLocation.CenterOwner);
            }
            else
            {
                // Only State "500110" takes the success branch below. A null result or any other
                // state is handled as a failure.
                DemoResultModel result = e.ResultModel;
                // Every failure clears the visitor flags on both this control and CommonParamter,
                // so a later click on the normal login button validates fields again.
                if ((result == null) || (result.State != "500110"))
                {
                    CommonParamter.Instance.IsVisitorLogin = isVisitorLogin = false;
                    this.loginViewModel.LocalImageCode = "";
                    this.loginViewModel.LocalImageCodeTip = "";
                    string resultStr = "登录失败." + "[" + result?.State + "]";
                    if (result?.State == "501082")
                        resultStr = "登录失败，用户已过期。";
                    else if (result?.State == "501098")
                        resultStr = "登录失败，渠道已过期。";
                    else if (result?.State == "500200")
                        resultStr = "登录失败，用户名或密码错误。";
                    else if (result?.State == "500204")
                        resultStr = "登录失败，验证码错误。";
                    else if (result?.State == "500401")
                        resultStr = "登录失败，验证码已过期。";
                    else if (result?.State == "500402")
                        resultStr = "登录失败，用户已锁定。";
                    else if (result?.State == "500404")
                        resultStr = "未授权在该系统使用数字教材";
                    else
                    {
                        LogHelper.Instance.Error("登录失败." + "[" + result?.State + "]");
                        // Reached for a null result or an unlisted state. A null result gives the
                        // network-check message. Any other state, for example "500999", gives the
                        // user name or password message, because State cannot be "500110" in this
                        // branch.
                        resultStr = result == null ? "登录失败，请检查网络后重试。" :
                            result.State != "500110" ? "登录失败，用户名或密码错误。" : "登录失败，请联系管理员。";
                    }
                    CustomMessageBox.Info(resultStr, "确定", "", null, WindowStartupLocation.CenterOwner); //此处因为登录对话框置顶，所以不能引用MainWin
                    // Subscribers receive the server state string, or null when no result came
                    // back.
                    this.LoginFailCallback?.Invoke(result?.State);
                    // A failed login consumes the current captcha, so a new one is requested for
                    // the next attempt.
                    GetValidCode(true);
                }
                else
                {
                    var userId = loginViewModel.UserId;
                    // The server data is stamped with the auto-login choice and the typed password
                    // before it is stored and handed to LoginSuccessCallback.
                    result.LoginData.AutoLogin = loginViewModel.AutoLogin;
                    result.LoginData.Password = loginViewModel.Password;
                    this.mDemoLoginModel = result.LoginData;
                    this.LoginSuccessCallback?.Invoke(result.LoginData);
                    // Visitor logins end here, so the fixed visitor account is never added to the
                    // remembered user list.
                    if (isVisitorLogin) return;

                    // If the combo box list is missing or already contains the user, the list is
                    // reloaded from the file. A new name is inserted at position 0. Example:
                    // ["b","c"] and user "a" give ["a","b","c"]; an existing name keeps its place.
                    var lstUser = comboxUserId.ItemsSource as List<string>;
                    if (lstUser != null && !lstUser.Contains(userId))
                    {
                        lstUser.Insert(0, userId);
                    }
                    else
                    {
                        lstUser = GetUserLst();
                        if (!lstUser.Contains(userId))
                        {
                            lstUser.Insert(0, userId);
                        }
                    }

                    // Setting ItemsSource to null and then back to the list forces the ComboBox to
                    // rebuild. List<string> raises no change notifications, so assigning the same
                    // instance again would not refresh the display.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        comboxUserId.ItemsSource = null;
                        comboxUserId.ItemsSource = lstUser;
                    }));

                    // The file is rewritten straight away on the calling thread, while the
                    // ComboBox refresh above is only queued.
                    SaveUserInfo(lstUser);
                }
            }
        }

        private void userName_GotFocus(object sender, RoutedEventArgs e)
        {
            this.loginViewModel.UserIdTips = "";
            this.loginViewModel.PasswordTips = "";
            // Switches to the English input language while the user name is typed.
            // userPassword_LostFocus restores the previous language saved in currentLanguage.
            SwitchToLanguageMode();
        }

        /// <summary>
        /// Input language that was active before SwitchToLanguageMode last changed it. It stays
        /// null until a switch happens, and in that case the lost-focus handlers leave the language
        /// alone.
        /// </summary>
        System.Windows.Forms.InputLanguage currentLanguage;
        private void userPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            if (currentLanguage != null)
                System.Windows.Forms.InputLanguage.CurrentInputLanguage = currentLanguage;
        }

        /// <summary>
        /// 切换输入法到指定语言的输入法
        /// </summary>
        /// <param name="languageCode">
        /// 语言代码 繁体中文(香港) zh-HK
        /// 英语(英国) en-GB
        /// 英语(美国) en-US
        /// 中文(中国) zh-CN
        /// 中文(台湾) zh-TW
        /// </param>
        private void SwitchToLanguageMode(string languageCode = "en-US")
        {
            // With a single installed input language there is nothing to switch, and
            // currentLanguage keeps its earlier value.
            if (System.Windows.Forms.InputLanguage.InstalledInputLanguages.Count == 1) return;
            // The current language is saved before any switch, even if the target culture turns
            // out not to be installed.
            currentLanguage = System.Windows.Forms.InputLanguage.CurrentInputLanguage;
            System.Windows.Forms.InputLanguage inputLanguage = System.Windows.Forms.InputLanguage.FromCulture(new System.Globalization.CultureInfo(languageCode));
            // The switch only happens when a keyboard for the requested culture is installed.
            // Otherwise the current language stays.
            if (System.Windows.Forms.InputLanguage.InstalledInputLanguages.Contains(inputLanguage))
            {
                System.Windows.Forms.InputLanguage.CurrentInputLanguage = inputLanguage;
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUserDel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the host window as the dialog owner. Cancelling leaves both the list and
                // the file unchanged.
                var delConfirm = CustomMessageBox.Question(" 确认要删除该用户的登录记录吗？", "确定", "取消", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                if (!delConfirm)
                    return;
                var lstUser = comboxUserId.ItemsSource as List<string>;
                var btn = sender as IconButton;
                // Each delete button carries its user name in Tag. The name is removed from the
                // list the ComboBox already shows, then the list is saved. Any exception on the
                // way is only logged.
                lstUser.Remove(btn.Tag.ToString());

                // Same null-then-reassign refresh as in WhenLoginDataBack.
                comboxUserId.ItemsSource = null;
                comboxUserId.ItemsSource = lstUser;
                SaveUserInfo(lstUser);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("从下拉列表删除用户资源失败！" + ex.ToString());
            }
        }
        /// <summary>
        /// Overwrites the user-info file with one user name per line, in list order. GetUserLst
        /// reads this format back. Write errors are logged, not thrown.
        /// </summary>
        private void SaveUserInfo(List<string> lstUser)
        {
            try
            {
                string userInfoStr = LantevanPathHelper.GetUserInfoFilePath();
                // The false argument truncates the file, so names removed from the list disappear
                // from disk as well.
                using (StreamWriter streamWriter = new StreamWriter(userInfoStr, false))
                {
                    foreach (var userItem in lstUser)
                    {
                        streamWriter.WriteLine(userItem);
                    }
                    streamWriter.Close();
                    streamWriter.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("保存用户信息文件失败。" + ex.ToString());
            }
        }
        /// <summary>
        /// Enter in the user name combo box moves focus to the next control, in the same way as
        /// WatermarkTextBox_PreviewKeyDown.
        /// </summary>
        private void comboxUserId_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    // 创建TraversalRequest类的实例，该类的参数是定义焦点跳转方向的枚举
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);

                    UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus != null)
                    {
                        keyboardFocus.MoveFocus(tRequest);
                    }
                    //这样回车键就不会起作用
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 从文件中获取用户列表
        /// </summary>
        /// <returns></returns>
        private List<string> GetUserLst()
        {
            // Returns an empty list, never null, when the file is missing. If reading fails
            // partway, the names read so far are returned and the error is logged.
            List<string> lstUser = new List<string>();
            try
            {
                string userInfoStr = LantevanPathHelper.GetUserInfoFilePath();
                if (File.Exists(userInfoStr))
                {
                    using (StreamReader streamReader = new StreamReader(userInfoStr))
                    {
                        // Lines are trimmed and blank lines skipped. Example: "  tom \n\n
                        // tom\nann" yields ["tom","ann"].
                        while (!streamReader.EndOfStream)
                        {
                            string userItem = streamReader.ReadLine()?.Trim();
                            if (string.IsNullOrEmpty(userItem))
                            {
                                continue;
                            }
                            // Duplicates are dropped and the first occurrence keeps its position,
                            // so list order follows the file.
                            if (!lstUser.Contains(userItem))
                            {
                                lstUser.Add(userItem);
                            }

                        }
                        streamReader.Close();
                        streamReader.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("读取用户信息文件失败。" + ex.ToString());
            }
            return lstUser;
        }
        /// <summary>
        /// Restores the initial state: clears the last login result and reloads the user and phone
        /// lists from disk. Exceptions from reading the phone JSON are not caught here.
        /// </summary>
        public void ReSetData()
        {
            mDemoLoginModel = null;
            comboxUserId.ItemsSource = GetUserLst();

            #region 第三方登录
            // The first remembered phone number is preselected when there is one.
            var phonelist = GetLoginPhoneList();
            combLoginPhoneNum.ItemsSource = phonelist;
            if (phonelist.Count > 0) combLoginPhoneNum.SelectedIndex = 0;
            #endregion
        }

        private void btnMinimized_Click(object sender, RoutedEventArgs e)
        {
            OnLoginMiniClick?.Invoke(sender, e);
        }


        /// <summary>
        /// Set by BtnLoginAsVisitor_Click and cleared by Clear and by any login failure. It is kept
        /// in step with CommonParamter.Instance.IsVisitorLogin.
        /// </summary>
        public bool isVisitorLogin = false;
        /// <summary>
        /// 清除之前保存的数据
        /// </summary>
        internal void Clear()
        {
            // Resets the login result, both visitor flags and the password. The user name and the
            // captcha are left as they are.
            mDemoLoginModel = null;
            CommonParamter.Instance.IsVisitorLogin = false;
            isVisitorLogin = false;
            loginViewModel.Password = "";
        }

        private void comboxUserId_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking another remembered user clears the password, so a password typed for one
            // account is not sent with another.
            loginViewModel.Password = "";
        }

        private void BtnLoginAsVisitor_Click(object sender, RoutedEventArgs e)
        {
            // Both flags are set before btnLogin_Click runs, because that method reads
            // isVisitorLogin to skip validation and send the visitor credentials.
            isVisitorLogin = true;
            CommonParamter.Instance.IsVisitorLogin = true;
            btnLogin_Click(sender, e);
        }

        #region 手机绑定
        private void btnBindReturn_Click(object sender, RoutedEventArgs e)
        {
            // Returns the panel to account login and reports 1 together with the current login
            // model to OnLoginReturnClick.
            this.loginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
            // A successful bind reports 0 instead, in btnBindSubmit_Click.
            this.OnLoginReturnClick?.Invoke(Tuple.Create(1, mDemoLoginModel));
        }

        private void btnBindSubmit_Click(object sender, RoutedEventArgs e)
        {
            this.loginViewModel.PhoneNumberTip = "";
            this.loginViewModel.CodeTip = "";
            if (string.IsNullOrEmpty(this.tb_bindNum.Text.Trim()))
            {
                this.loginViewModel.PhoneNumberTip = "请输入要绑定的手机号码";
                return;
            }
            // The pattern accepts an optional leading 0, then a prefix from 13 to 19, then nine
            // digits. "13812345678" and "013812345678" match; "12812345678" and "1381234567" do
            // not.
            bool isTelephone = Regex.IsMatch(this.tb_bindNum.Text.Trim(), @"^0?(13|14|15|16|17|18|19)[0-9]{9}$");
            if (!isTelephone)
            {
                this.loginViewModel.PhoneNumberTip = "请输入正确的手机号";
                return;
            }
            if (string.IsNullOrEmpty(this.loginViewModel.Code))
            {
                this.loginViewModel.CodeTip = "请输入验证码";
                return;
            }

            // BindPhone is called on a worker thread, so every UI and view-model update afterwards
            // is posted back through the Dispatcher.
            Task.Factory.StartNew(() =>
            {
                // Validation reads tb_bindNum.Text, but the request sends
                // loginViewModel.PhoneNumber, and the code comes from loginViewModel.Code.
                bool result = PersonalInfoBaseViewModel.BindPhone(loginViewModel.PhoneNumber, loginViewModel.Code, "2");
                if (result)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommonParamter.Instance.PhoneNumber = this.loginViewModel.PhoneNumber;
                        CommonParamter.Instance.IsBindPhone = true;
                        this.loginViewModel.CodeTip = "";
                        this.loginViewModel.PhoneNumberTip = "";
                        // After a successful bind, CommonParamter is updated, 0 and the login
                        // model are reported, the panel returns to login mode, and a new login
                        // captcha is requested.
                        OnLoginReturnClick?.Invoke(Tuple.Create(0, mDemoLoginModel));
                        this.loginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
                        this.GetValidCode(true);
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The failure text, prefixed with PersonalInfoBaseViewModel.ErrorMsg, is
                        // written into the Code property rather than a tip.
                        this.loginViewModel.Code = "绑定失败：" + PersonalInfoBaseViewModel.ErrorMsg;
                    }));
                }
            });
        }
        private void btnGetCode_Click(object sender, RoutedEventArgs e)
        {
            this.loginViewModel.CodeTip = "";
            this.loginViewModel.PhoneNumberTip = "";
            if (string.IsNullOrEmpty(this.tb_bindNum.Text.Trim()))
            {
                this.loginViewModel.PhoneNumberTip = "请输入要绑定的手机号码";
                return;
            }
            // Uses the same phone pattern as btnBindSubmit_Click.
            bool isTelephone = Regex.IsMatch(this.tb_bindNum.Text.Trim(), @"^0?(13|14|15|16|17|18|19)[0-9]{9}$");
            if (!isTelephone)
            {
                this.loginViewModel.PhoneNumberTip = "请输入正确的手机号";
                return;
            }

            Task.Factory.StartNew(()=>
            {
                // Sends the phone number with an empty code and mode "1". Only success enables the
                // submit button.
                bool result = PersonalInfoBaseViewModel.BindPhone(loginViewModel.PhoneNumber, "", "1");
                if (result)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // On success the submit button is enabled and the btnAnimation storyboard
                        // starts. On failure the submit button is disabled and the server message
                        // goes into PhoneNumberTip.
                        this.btnBindSubmit.IsEnabled = true;
                        this.loginViewModel.PhoneNumberTip = "";
                        (this.Resources["btnAnimation"] as Storyboard).Begin();
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.loginViewModel.PhoneNumberTip = PersonalInfoBaseViewModel.ErrorMsg;
                        this.btnBindSubmit.IsEnabled = false;
                    }));
                }
            });
        }
        private void tb_bindNum_LostFocus(object sender, RoutedEventArgs e)
        {
            ClearTips();
        }

        /// <summary>
        /// Clears every tip property that the login, binding, captcha and password-reset modes use.
        /// It is used when focus enters or leaves some of the inputs.
        /// </summary>
        private void ClearTips()
        {
            this.loginViewModel.PasswordTips = string.Empty;
            this.loginViewModel.UserIdTips = string.Empty;
            this.loginViewModel.PhoneNumberTip = string.Empty;
            this.loginViewModel.CodeTip = string.Empty;
            this.loginViewModel.SendMessageTip = "";
            this.loginViewModel.VerificationCodeTip = "";
            this.loginViewModel.ResetCodeTip = "";
            this.loginViewModel.ResetCodeSecondTip = "";
            this.loginViewModel.GetBackIdTip = string.Empty;
            this.loginViewModel.TestCodeTip = string.Empty;
            this.loginViewModel.LocalImageCodeTip = string.Empty;
        }

        private void tb_bindCode_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearTips();
        }

        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFindNext_Click(object sender, RoutedEventArgs e)
        {
            // The first password-reset step runs on the UI thread. It checks the account, then
            // checks TestCode against CurValidCode, which is set by GetValidCode called without
            // the local flag.
            if (string.IsNullOrEmpty(this.loginViewModel.GetBackId))
            {
                this.loginViewModel.GetBackIdTip = "账号不能为空";
                return;
            }
            if (string.IsNullOrEmpty(this.loginViewModel.TestCode))
            {
                this.loginViewModel.TestCodeTip = "请输入验证码";
                return;
            }
            // The culture-aware, case-insensitive comparison accepts "ab3x" for "AB3X". A mismatch
            // shows a message and loads a new reset captcha into imageValidCode.
            if (!this.loginViewModel.TestCode.Equals(this.loginViewModel.CurValidCode, StringComparison.CurrentCultureIgnoreCase))
            {
                this.loginViewModel.TestCodeTip = "验证码错误请重新输入";
                this.GetValidCode();
                return;
            }

            // FindPwd is only called when CheckBindPhone succeeds. Both calls block the UI thread
            // until they return.
            if (PersonalInfoBaseViewModel.CheckBindPhone(this.loginViewModel.GetBackId) &&
                PersonalInfoBaseViewModel.FindPwd(this.loginViewModel.GetBackId, "", "1", ""))
            {
                // The account entered here is stored as ResetPhone, and the second step sends it
                // back to FindPwd.
                PersonalInfoBaseViewModel.ResetPhone = this.loginViewModel.GetBackId;
                this.loginViewModel.ResetPhone = PersonalInfoBaseViewModel.ResetPhone;
                // On success ErrorMsg holds the server message, which is shown as SendMessageTip
                // on the second step.
                this.loginViewModel.SendMessageTip = PersonalInfoBaseViewModel.ErrorMsg;
                this.loginViewModel.SelectMode = LoginSelectModelEnum.SelectFindPasswordSecond;
            }
            else
            {
                this.loginViewModel.GetBackIdTip = PersonalInfoBaseViewModel.ErrorMsg;
            }
        }

        private void btn_FindReturn_Click(object sender, RoutedEventArgs e)
        {
            this.loginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
        }

        /// <summary>
        /// Clicking the reset-captcha image requests a new one for imageValidCode and CurValidCode.
        /// </summary>
        private void imageValidCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.GetValidCode();
        }
        /// <summary>
        /// 获取图形验证码
        /// </summary>
        internal void GetValidCode(bool isLocalLoginCode = false)
        {
            // The helper only renders the image. The captcha text comes from the server, and after
            // rendering the helper's CheckCode becomes the value that typed input is compared
            // against.
            ValidCodeHelper validCode = new ValidCodeHelper(4, ValidCodeHelper.CodeType.All);

            bool isSuccess = false;
            // The captured isSuccess flag is shared between the worker task and its continuation.
            // The continuation starts only after the task has finished, so it reads the final
            // value.
            var task = Task.Factory.StartNew(() =>
            {
                // The previous vCodeId is sent with the request. A reply with any status other
                // than "500110" leaves code and vCodeId unchanged and the image is not redrawn.
                var result = PersonalInfoBaseViewModel.GetVerifyCode(vCodeId);
                if ((null == result) || (result.statusCode != "500110"))
                    return;
                // code and vCodeId are shared with btnLogin_Click and btnQuickLogin_Click, and
                // those methods send them with the login request.
                code = result.dataMap.verifyCode;
                vCodeId = result.dataMap.v;
                isSuccess = true;
            });

            // ContinueWith runs for any outcome of the task. Only the success flag decides whether
            // anything is drawn.
            task.ContinueWith(t =>
            {
                if (isSuccess)
                {
                    // Dispatcher.Invoke blocks the continuation thread until the UI update at
                    // Render priority has run.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // This local shadows the field for the rest of the lambda. Both normally
                        // point to the DataContext instance set in the constructor.
                        LoginViewModel loginViewModel = (LoginViewModel)this.DataContext;
                        this.loginViewModel.LocalImageCode = "";
                        var btm = validCode.CreateCheckCodeImage(code);
                        if (null == btm)
                        {
                            loginViewModel.LocalImageCodeTip = "获取验证码失败，请重试";
                            return;
                        }
                        // The flag selects the target. true updates the login captcha image and
                        // LocalImageValidCode; false updates the password-reset image and
                        // CurValidCode.
                        if (isLocalLoginCode)
                        {
                            this.imageLocalValidCode.Source = System.Windows.Media.Imaging.BitmapFrame.Create(btm);
                            loginViewModel.LocalImageValidCode = validCode.CheckCode;
                        }
                        else
                        {
                            this.imageValidCode.Source = System.Windows.Media.Imaging.BitmapFrame.Create(btm);
                            loginViewModel.CurValidCode = validCode.CheckCode;
                        }
                    }), DispatcherPriority.Render);
                }
            });
        }

        /// <summary>
        /// Opening password reset always loads a new reset captcha.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            this.loginViewModel.SelectMode = LoginSelectModelEnum.SelectFindPassword;
            this.GetValidCode();
        }

        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFindSecondNext_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order and stop at the first failure: verification code, new password,
            // repeated password, equality, format, and finally the presence of the phone from step
            // one.
            if (string.IsNullOrEmpty(this.loginViewModel.VerificationCode))
            {
                this.loginViewModel.VerificationCodeTip = "验证码不能为空";
                return;
            }
            if (string.IsNullOrEmpty(this.loginViewModel.ResetCode))
            {
                this.loginViewModel.ResetCodeTip = "新密码不能为空";
                return;
            }
            if (string.IsNullOrEmpty(this.loginViewModel.ResetCodeAgain))
            {
                this.loginViewModel.ResetCodeSecondTip = "再次输入新密码不能为空";
                return;
            }
            // A mismatch is reported on the first password field. Example: "Abc!2345" and
            // "Abc!2346" stop here.
            if (this.loginViewModel.ResetCode != this.loginViewModel.ResetCodeAgain)
            {
                this.loginViewModel.ResetCodeTip = "两次密码输入不一致，请重新输入";
                return;
            }
            string pattern = @"
            (?=.*[0-9])                     #必须包含数字
            (?=.*[a-zA-Z])                  #必须包含小写或大写字母
            (?=([\x21-\x7e]+)[^a-zA-Z0-9])  #必须包含特殊符号
            .{8,20}                         #至少8个字符，最多20个字符
            ";
            // The lookaheads require a digit, a letter and a non-alphanumeric character that
            // follows printable ASCII, plus a run of at least 8 characters. "Abc!2345" passes;
            // "Abcd2345" fails for lack of a symbol.
            bool valid = new Regex(pattern, RegexOptions.IgnorePatternWhitespace | RegexOptions.Singleline).IsMatch(this.loginViewModel.ResetCode); //至少8个字符，最多20个字符的密码格式
            if (!valid)
            {
                string remindInfo = "新密码由8-20个字符组成，必须同时包含字母、数字、符号";
                this.loginViewModel.ResetCodeTip = remindInfo;
                return;
            }
            if (string.IsNullOrEmpty(this.loginViewModel.ResetPhone))
            {
                this.loginViewModel.VerificationCodeTip = "没有获取到当前的手机号";
                return;
            }

            // Mode "2" checks the SMS code for ResetPhone. Only after it succeeds does mode "3"
            // send the new password.
            if (PersonalInfoBaseViewModel.FindPwd(this.loginViewModel.ResetPhone, this.loginViewModel.VerificationCode, "2", ""))
            {
                // The new password is passed through PasswordBase64Encode twice before it is sent.
                if (PersonalInfoBaseViewModel.FindPwd(this.loginViewModel.ResetPhone, this.loginViewModel.VerificationCode, "3",
                    this.loginViewModel.PasswordBase64Encode(this.loginViewModel.PasswordBase64Encode(this.loginViewModel.ResetCode))))
                {
                    SELMELIO.Windows.CustomMessageBox.Info("密码已重置，请重新登录。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                    this.ClearTips();
                    this.loginViewModel.SelectMode = LoginSelectModelEnum.SelectLogin;
                    this.GetValidCode(true);
                }
                else
                {
                    this.loginViewModel.VerificationCodeTip = "找回密码失败：" + PersonalInfoBaseViewModel.ErrorMsg;
                }
            }
            else
            {
                this.loginViewModel.VerificationCodeTip = "手机号和验证码不匹配，请重试。";
                return;
            }
        }

        /// <summary>
        /// Goes back to the first reset step and clears every second-step field and tip. GetBackId
        /// and ResetPhone keep their values.
        /// </summary>
        private void btn_FindSecondReturn_Click(object sender, RoutedEventArgs e)
        {
            this.loginViewModel.SendMessageTip = "";
            this.loginViewModel.VerificationCode = "";
            this.loginViewModel.VerificationCodeTip = "";
            this.loginViewModel.ResetCode = "";
            this.loginViewModel.ResetCodeTip = "";
            this.loginViewModel.ResetCodeAgain = "";
            this.loginViewModel.ResetCodeSecondTip = "";
            this.loginViewModel.SelectMode = LoginSelectModelEnum.SelectFindPassword;
        }

        private void btnSelectChannel_Click(object sender, RoutedEventArgs e)
        {
            // Shows the channel picker and asks the view model to reload the channel list into
            // ChannelModels.
            this.gridSelectChannel.Visibility = Visibility.Visible;
            this.loginViewModel.GetChannelList();
        }

        private void btnSelectChannelOk_Click(object sender, RoutedEventArgs e)
        {
            // The first channel marked Selected is used. A channel without a ClientId counts as no
            // selection.
            var channelModel = this.loginViewModel.ChannelModels.Where(c => c.Selected).FirstOrDefault();
            if (channelModel == null || string.IsNullOrEmpty(channelModel.ClientId))
            {
                SELMELIO.Windows.CustomMessageBox.Info("请选择账户渠道", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }

            try
            {
                // All five settings are written before any in-memory state changes. If any write
                // throws, the picker stays open and AppConstants and the SDK are left as they
                // were.
                ConfigHelper.UpdateKeyValue("AuthoriseType", channelModel.AuthoriseType, false);
                ConfigHelper.UpdateKeyValue("AppKey", channelModel.ClientId, false);
                ConfigHelper.UpdateKeyValue("ChannelName", channelModel.ChannelName, false);
                ConfigHelper.UpdateKeyValue("IsEditable", (channelModel.IsEdit == "1" ? "true" : "false"), false);
                ConfigHelper.UpdateKeyValue("IsShowVisitor", (channelModel.IsShowVisitor == "1" ? "true" : "false"), false);
            }
            catch (Exception)
            {
                // The exception is not logged; the user only sees the retry message.
                SELMELIO.Windows.CustomMessageBox.Info("保存失败，请重试。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }

            // From here on the change applies to the running app. The string flags "1"/other
            // become booleans, for example IsEdit "1" gives IsEditable true.
            this.gridSelectChannel.Visibility = Visibility.Collapsed;
            this.loginViewModel.SelectChannelName = channelModel.ChannelName;

            AppConstants.CLIENT_ID = channelModel.ClientId;
            AppConstants.ChannelName = channelModel.ChannelName;
            AppConstants.AuthoriseType = channelModel.AuthoriseType;
            AppConstants.IsEditable = (channelModel.IsEdit == "1" ? true : false);
            AppConstants.IsShowVisitor = (channelModel.IsShowVisitor == "1" ? true : false);
            // IsSectionAuthorise is derived from AuthoriseType and is not saved as its own
            // setting.
            AppConstants.IsSectionAuthorise = (channelModel.AuthoriseType == "1" ? true : false);
            this.loginViewModel.VisitorVisibility = AppConstants.IsShowVisitor ? Visibility.Visible : Visibility.Collapsed;
            this.loginViewModel.FindButtonVisibility = AppConstants.IsEditable ? Visibility.Visible : Visibility.Collapsed;
            // The SDK is re-initialised with the new ClientId after every constant has been
            // updated.
            SDKContext.Instance.ReInit(channelModel.ClientId);
        }

        private void btnSelectChannelReturn_Click(object sender, RoutedEventArgs e)
        {
            this.gridSelectChannel.Visibility = Visibility.Collapsed;
        }

        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // 将鼠标滚轮事件转给Listview；实现即使鼠标上下滚动位置不在Listview区域也可以上下滚动
            MouseWheelEventArgs mwea = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mwea.RoutedEvent = MouseWheelEvent;
            mwea.Source = sender;
            // Re-raises a copy of the wheel event on listBox_channel so it scrolls even when the
            // pointer is elsewhere. The original preview event is not marked handled and keeps
            // routing.
            this.listBox_channel.RaiseEvent(mwea);
        }
        #endregion

        #region 快速登录(手机验证码)

        /// <summary>
        /// Clicking the login captcha image requests a new login captcha.
        /// </summary>
        private void imageLocalValidCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.GetValidCode(true);
        }

        private void tb_localCode_GotFocus(object sender, RoutedEventArgs e)
        {
            // The captcha box switches to English input like the user name box and clears all
            // tips. tb_localCode_LostFocus restores the saved language.
            SwitchToLanguageMode();
            ClearTips();
        }

        private void tb_localCode_LostFocus(object sender, RoutedEventArgs e)
        {
            if (currentLanguage != null)
                System.Windows.Forms.InputLanguage.CurrentInputLanguage = currentLanguage;
        }

        private void tb_localCode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.loginViewModel.UserIdTips = "";
            this.loginViewModel.PasswordTips = "";
            this.loginViewModel.LocalImageCodeTip = "";
            // Enter in the captcha box submits the account login directly, running the same
            // validation as the login button.
            if (e.Key == Key.Enter)
            {
                e.Handled = true;//这样回车键就不会起作用
                this.btnLogin_Click(sender, e);
            }
        }

        private void userPassword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                e.Handled = true;//回车跳转到验证码输入框
                // Enter in the password box moves focus to the captcha box. Enter there then
                // submits, so the keyboard path goes name, password, captcha, login.
                this.tb_localCode.Focus();
            }
        }
        #endregion

        #region 第三方登录 

        /// <summary>
        /// Reads the remembered phone numbers as a JSON string array from the user-info path plus
        /// ".phoneList". A missing file or a JSON null yields an empty list. Read or parse errors
        /// propagate to the caller.
        /// </summary>
        private List<string> GetLoginPhoneList()
        {
            List<string> lstUser = null;
            string userInfoStr = LantevanPathHelper.GetUserInfoFilePath() + ".phoneList";
            if (File.Exists(userInfoStr))
            {
                lstUser = JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(userInfoStr));
            }
            return lstUser ?? new List<string>();
        }
        private void SavePhoneList(List<string> phoneList)
        {
            // An empty or null list writes nothing, so the file keeps its previous contents.
            if (phoneList == null || phoneList.Count == 0)
            {
                return;
            }

            string userInfoStr = LantevanPathHelper.GetUserInfoFilePath() + ".phoneList";
            if (File.Exists(userInfoStr))
            {
                // The old file is deleted before the whole list is written as JSON.
                File.Delete(userInfoStr);
            }
            File.WriteAllText(userInfoStr, JsonConvert.SerializeObject(phoneList));
        }

        private void combLoginPhoneNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking another phone number clears its tips and the typed SMS code and stops the
            // resend countdown.
            loginViewModel.PhoneCodeTips = string.Empty;
            loginViewModel.LoginPhoneNumTips = string.Empty;
            loginViewModel.PhoneCode = string.Empty;
            _smsCodeWaittingAnimation?.Stop();
        }

        private void combLoginPhoneNum_GotFocus(object sender, RoutedEventArgs e)
        {
            loginViewModel.LoginPhoneNumTips = string.Empty;
        }

        private void combLoginPhoneNum_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void btnPhoneNumDel_Click(object sender, RoutedEventArgs e)
        {
            var delConfirm = CustomMessageBox.Question("确认要删除记录吗？", "确定", "取消", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
            if (!delConfirm)
                return;

            // Same removal by button Tag as btnUserDel_Click, but without a try/catch, and the new
            // list is saved as JSON.
            var lstUser = combLoginPhoneNum.ItemsSource as List<string>;
            var btn = sender as IconButton;
            lstUser.Remove(btn.Tag.ToString());

            combLoginPhoneNum.ItemsSource = null;
            combLoginPhoneNum.ItemsSource = lstUser;
            SavePhoneList(lstUser);
        }

        private void PhoneCodeTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            loginViewModel.PhoneCodeTips = string.Empty;
        }

        #endregion

        private void rUserLogin_Checked(object sender, RoutedEventArgs e)
        {
            // Switching back to account login restores the channel ClientId, because
            // btnQuickLogin_Click sets CommonParamter's ClientId to the default.
            CommonParamter.Instance.ClientId = AppConstants.CLIENT_ID;
            this.loginViewModel.GetChannelList();
        }
        private void rQuickLogin_Checked(object sender, RoutedEventArgs e)
        {
        }

        private async void btnQuickLogin_Click(object sender, RoutedEventArgs e)
        {
            // The countdown is stopped on every attempt. This line is not null-checked like the
            // other uses of the field.
            _smsCodeWaittingAnimation.Stop();
            loginViewModel.LoginPhoneNumTips = string.Empty;
            loginViewModel.PhoneCodeTips = string.Empty;

            #region 检查验证码
            if (string.IsNullOrWhiteSpace(loginViewModel.LoginPhoneNum))
            {
                loginViewModel.LoginPhoneNumTips = "请输入手机号码";
                return;
            }
            // Same phone pattern as binding. The trimmed number is tested, and the trimmed number
            // is sent later.
            if (!Regex.IsMatch(loginViewModel.LoginPhoneNum.Trim(), @"^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                loginViewModel.LoginPhoneNumTips = "手机号输入不正确";
                return;
            }
            if (string.IsNullOrWhiteSpace(loginViewModel.PhoneCode))
            {
                loginViewModel.PhoneCodeTips = "请输入手机验证码";
                return;
            }
            #endregion

            #region 尝试获取图形验证码
            // Phone login fetches its own captcha with an empty id on a worker thread instead of
            // using the displayed image. After each await the handler continues on the UI thread.
            var validCode = await TaskEx.Run(() =>
            {
                var result = PersonalInfoBaseViewModel.GetVerifyCode(string.Empty);
                if ((null == result) || (result.statusCode != "500110"))
                    return null;
                return result.dataMap;
            });
            if (validCode == null)
            {
                SELMELIO.Windows.CustomMessageBox.Info("获取图形验证码失败，请稍候重试", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }

            // Overwrites the shared captcha fields, so the next account login sends this pair
            // unless GetValidCode runs again first.
            code = validCode.verifyCode;
            vCodeId = validCode.v;
            #endregion

            #region 第三方登录
            // Phone login always runs under the default ClientId. rUserLogin_Checked switches
            // back.
            CommonParamter.Instance.ClientId = AppConstants.CLIENT_ID_Default;

            // The login result is returned directly; no LoginEventHandler callback is involved.
            var loginResult = await TaskEx.Run(() =>
            {
                return loginViewModel.LoginByPhone(loginViewModel.LoginPhoneNum.Trim(), loginViewModel.PhoneCode, code, vCodeId);
            });
            #endregion

            // Runs on the UI thread because of the await above.
            HandlePhoneNumLogin(loginResult);
        }

        private void HandlePhoneNumLogin(DemoResultModel result)
        {
            // Mirrors WhenLoginDataBack: a null result is a lost connection, only State "500110"
            // is success, and failures map the same codes to messages, except that "500404" falls
            // into the general branch.
            if (result == null)
            {
                this.loginViewModel.LocalImageCode = "";
                this.loginViewModel.LocalImageCodeTip = "";
                CustomMessageBox.Info("登录失败:与服务器连接失败。", "确定", "", null, WindowStartupLocation.CenterOwner);
            }
            else
            {
                // The failure path clears the captcha entry, shows the message, reports the state
                // to LoginFailCallback and requests a new login captcha.
                if ((result == null) || (result.State != "500110"))
                {
                    this.loginViewModel.LocalImageCode = "";
                    this.loginViewModel.LocalImageCodeTip = "";
                    string resultStr = "登录失败." + "[" + result?.State + "]";
                    if (result.State == "501082")
                        resultStr = "登录失败，用户已过期。";
                    else if (result.State == "501098")
                        resultStr = "登录失败，渠道已过期。";
                    else if (result.State == "500200")
                        resultStr = "登录失败，用户名或密码错误。";
                    else if (result.State == "500204")
                        resultStr = "登录失败，验证码错误。";
                    else if (result.State == "500401")
                        resultStr = "登录失败，验证码已过期。";
                    else if (result.State == "500402")
                        resultStr = "登录失败，用户已锁定。";
                    else
                    {
                        LogHelper.Instance.Error("登录失败." + "[" + result?.State + "]");
                        resultStr = result == null ? "登录失败，请检查网络后重试。" :
                            result.State != "500110" ? "登录失败，用户名或密码错误。" : "登录失败，请联系管理员。";
                    }
                    CustomMessageBox.Info(resultStr, "确定", "", null, WindowStartupLocation.CenterOwner); //此处因为登录对话框置顶，所以不能引用MainWin
                    this.LoginFailCallback?.Invoke(result?.State);
                    GetValidCode(true);
                }
                else
                {
                    var _LoginPhoneNum = loginViewModel.LoginPhoneNum;
                    // Phone logins never enable auto-login. The password stored is whatever the
                    // account password field holds.
                    result.LoginData.AutoLogin = false;
                    result.LoginData.Password = loginViewModel.Password;
                    mDemoLoginModel = result.LoginData;
                    LoginSuccessCallback?.Invoke(result.LoginData);

                    // The list update works like the user list: the number is added at position 0
                    // when it is new, otherwise the list is reloaded from the JSON file.
                    var phoneList = combLoginPhoneNum.ItemsSource as List<string>;
                    if (phoneList != null && !phoneList.Contains(_LoginPhoneNum))
                    {
                        phoneList.Insert(0, _LoginPhoneNum);
                    }
                    else
                    {
                        phoneList = GetLoginPhoneList();
                        if (!phoneList.Contains(_LoginPhoneNum))
                        {
                            phoneList.Insert(0, _LoginPhoneNum);
                        }
                    }

                    // After the refresh the first number, normally the one just used, is selected
                    // again.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        combLoginPhoneNum.ItemsSource = null;
                        combLoginPhoneNum.ItemsSource = phoneList;
                        // Setting SelectedIndex raises combLoginPhoneNum_SelectionChanged, which
                        // clears the SMS code field and stops the countdown.
                        if (phoneList.Count > 0) combLoginPhoneNum.SelectedIndex = 0;
                    }));

                    SavePhoneList(phoneList);
                }
            }
        }

        private async void btnGetPhoneCode_Click(object sender, RoutedEventArgs e)
        {
            loginViewModel.LoginPhoneNumTips = string.Empty;
            loginViewModel.PhoneCodeTips = string.Empty;

            if (string.IsNullOrWhiteSpace(loginViewModel.LoginPhoneNum))
            {
                loginViewModel.LoginPhoneNumTips = "请输入手机号码";
                return;
            }
            if (!Regex.IsMatch(loginViewModel.LoginPhoneNum.Trim(), @"^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                loginViewModel.LoginPhoneNumTips = "手机号输入不正确";
                return;
            }

            // The send button stays disabled while the SMS request runs, which blocks repeated
            // clicks.
            loginViewModel.IsGetPhoneCodeEnable = false;

            // SendSms receives the untrimmed LoginPhoneNum, although the pattern check above used
            // the trimmed value.
            var result = await TaskEx.Run(() =>
            {
                return PersonalInfoBaseViewModel.SendSms(loginViewModel.LoginPhoneNum);
            });
            // A failed send re-enables the button and shows a retry tip, and the countdown is not
            // started.
            if (!result)
            {
                loginViewModel.PhoneCodeTips = "获取验证码失败,请重试";
                loginViewModel.IsGetPhoneCodeEnable = true;
                return;
            }
            // The confirmation goes to the main window as a toast through the message bus, using
            // its window token.
            MessageBus.Default.Send<ToastInfo>(new ToastInfo() { Content = "验证码已发送", IconType = ToastMessageIconType.Do },
                SdkConstants.MESSAGEBUS_TOKEN_MainWin);


            loginViewModel.IsGetPhoneCodeEnable = true;
            // The button is enabled again before the countdown storyboard starts.
            _smsCodeWaittingAnimation?.Begin();
        }
    }
}
