/*
 * Backs a WPF user control that shows the signed-in user's profile and lets them edit it, change
 * the password and replace the bound phone number, all through one PersonalInfoBaseViewModel set
 * as DataContext. The view model's SelectMode decides which page is visible. SetUserInfoValue
 * fills the profile page from the shared CommonParamter.Instance session, GoToChangePW opens the
 * password page, and the button handlers move between the phone pages. Server calls go through
 * static PersonalInfoBaseViewModel methods, mostly in Task.Factory.StartNew, and their results
 * return through Dispatcher calls. Successful edits are written back into CommonParamter.Instance,
 * and the owner is told through the two handler properties.
 */
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.Reader;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using miviTo.Content;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using miviTo.ViewModel;
namespace miviTo.UserControls
{
    /// <summary>
    /// UserInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfoControl : UserControl
    {
        /// <summary>
        /// Single view model for every page of the control. Handlers and background tasks all read
        /// and write this instance, and the constructor binds it once, so assigning a new one later
        /// would not reach the bindings.
        /// </summary>
        private ViewModel.PersonalInfoBaseViewModel viewModel = new ViewModel.PersonalInfoBaseViewModel();
        /// <summary>
        /// Raised with null sender and args when the return button lets the user leave.
        /// </summary>
        internal EventHandler WhenBackToMainWindowHandler { get; set; }
        /// <summary>
        /// Raised on the UI thread after a profile submit succeeds and the session copy of the
        /// profile has been updated.
        /// </summary>
        internal EventHandler WhenUserinfoUpdateHandler { get; set; }
        /// <summary>
        /// Set by GoToChangePW so the return button asks for confirmation before leaving; cleared
        /// once a password change succeeds.
        /// </summary>
        private bool isSysModifyPw = false;
        /// <summary>
        /// Current password that the old-password field is compared against locally. The owner must
        /// set it before the password page is used, and a successful change replaces it with the
        /// new one.
        /// </summary>
        internal string UserPassword { get; set; }
        internal bool IsUserModifyPw { get; set; }
        public UserInfoControl()
        {
            InitializeComponent();

            // The view model becomes the binding source for the whole XAML tree here, before any
            // page is selected.
            this.DataContext = viewModel;
            Loaded += UserInfoControl_Loaded;
        }

        /// <summary>
        /// Opens the password page on the UI thread, so it may be called from any thread. It marks
        /// the change as system-requested and turns editing off, and btn_return_Click turns editing
        /// back on.
        /// </summary>
        internal void GoToChangePW()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (viewModel != null)
                {
                    viewModel.PhoneNumber = CommonParamter.Instance.PhoneNumber ?? "";
                    this.isSysModifyPw = true;
                    viewModel.IsEditable = false;
                    viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPW;
                }
            }));
        }
        /// <summary>
        /// Resets the control to the profile page and reloads every displayed value from the
        /// session. Call it each time before showing the control, because SMS codes, the new phone
        /// number, password inputs and tips left from an earlier visit are cleared here.
        /// </summary>
        internal void SetUserInfoValue()
        {
            this.ClearModelValue();
            viewModel.SmsCode = "";
            viewModel.SmsCode2 = "";
            viewModel.PhoneNumberNew = "";
            viewModel.SelectMode = ModifySelectModelEnum.SelectUserInfo;
            // Editing is allowed only for non-visitor logins and only while the app-wide
            // AppConstants.IsEditable flag is on.
            viewModel.IsEditable = !CommonParamter.Instance.IsVisitorLogin && AppConstants.IsEditable;

            //是否有专属登录权
            viewModel.IsSectionEditable = !AppConstants.IsSectionAuthorise;

            //用户ID
            viewModel.UserId = CommonParamter.Instance.IsVisitorLogin ? "********" : CommonParamter.Instance.LoginUserId;

            //手机号
            viewModel.PhoneNumber = CommonParamter.Instance.PhoneNumber ?? "";


            //rkxd
            var rkxdValue = string.Empty;
            // Only the first '|'-separated value of rkxd is used, e.g. "3|5" gives "3". A value
            // such as "||" splits to nothing and falls back to an empty string, the same result as
            // a missing token or a logged-out session.
            if (CommonParamter.Instance.IsLogin && CommonParamter.Instance.AccToken != null && CommonParamter.Instance.AccToken.userAttribute != null && !string.IsNullOrEmpty(CommonParamter.Instance.AccToken.userAttribute.rkxd))
            {
                var rkxd = CommonParamter.Instance.AccToken.userAttribute.rkxd.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (rkxd == null || rkxd.Length == 0)
                {
                    rkxd = new string[] { "" };
                }
                rkxdValue = rkxd[0];
            }

            //姓名
            viewModel.RealUserName = CommonParamter.Instance.AccToken?.userAttribute?.rname?.ToString();

            //性别
            viewModel.SexMan = (CommonParamter.Instance.AccToken?.userAttribute?.sex?.ToString() == "2");
            // Sex code "2" sets SexMan and "1" sets SexWoman. Any other or missing value leaves
            // both false, and btnSubmitUserinfo_Click then rejects the submit.
            viewModel.SexWoman = (CommonParamter.Instance.AccToken?.userAttribute?.sex?.ToString() == "1");

            // Role flags come from the session, and both role radio buttons are disabled, so the
            // identity is shown but cannot be changed here.
            viewModel.Teacher = CommonParamter.Instance.IsTeacher;
            viewModel.Student = CommonParamter.Instance.IsStudent;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                rb_student.IsEnabled = false;
                rb_teacher.IsEnabled = false;
            }));

            // Visitors see the school masked the same way as the user ID.
            viewModel.SchoolName = CommonParamter.Instance.IsVisitorLogin ? "********" : CommonParamter.Instance.AccToken?.userAttribute?.school?.ToString();
            // The photo is looked up in the per-user folder
            // SdkDirectory/Data/Users/<CurrentUserId>, by the file name of the session's UserPhoto
            // path. If there is no photo path or no such file, the packaged default image is
            // shown.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!string.IsNullOrEmpty(CommonParamter.Instance.UserPhoto))
                {
                    var localPath = System.IO.Path.Combine(System.IO.Path.Combine(SdkConstants.SdkDirectory, "Data", "Users", CommonParamter.Instance.CurrentUserId), Path.GetFileName(CommonParamter.Instance.UserPhoto));
                    if (File.Exists(localPath))
                    {
                        viewModel.UploadPhotoLocalUrl = ImageHelper.CreateBitmapImage(localPath, null, null);
                    }
                    else
                    {
                        viewModel.UploadPhotoLocalUrl = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/miviTo;component/Resources/Images/default_photo.png", UriKind.RelativeOrAbsolute));
                    }
                }
                else
                {
                    viewModel.UploadPhotoLocalUrl = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/miviTo;component/Resources/Images/default_photo.png", UriKind.RelativeOrAbsolute));
                }
            }));
            // Invoke, not BeginInvoke, so the combo lists are filled from rkxdValue before the
            // password fields below are cleared and before this method returns.
            Dispatcher.Invoke(new Action(() =>
            {
                viewModel.InitComboxData(rkxdValue, "");
            }));

            viewModel.PasswordOld = "";
            viewModel.ResetCode = "";
            viewModel.ResetCodeAgain = "";
        }
        private void UserInfoControl_Loaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Switches pages from the side radio buttons by their Tag: "0" profile, "1" password, "2"
        /// phone binding. A button with no Tag is ignored.
        /// </summary>
        private void radioMyInfo_Click(object sender, RoutedEventArgs e)
        {
            var bSelf = sender as RadioButton;
            if (bSelf == null || bSelf.Tag == null)
            {
                return;
            }
            // While the SelectModifyPhone3 page is shown (entered after the old number is unbound
            // and IsBindPhone cleared), leaving is blocked and the page is kept until a new number
            // is bound.
            if (!CommonParamter.Instance.IsBindPhone && AppConstants.IsEditable && !CommonParamter.Instance.IsVisitorLogin && viewModel.SelectMode == ModifySelectModelEnum.SelectModifyPhone3)
            {
                viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone3;

                CustomMessageBox.Info("请先" + "绑定新的手机号", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            var value = bSelf.Tag.ToString();
            //个人信息
            switch (value)
            {
                case "0":
                    viewModel.SelectMode = ModifySelectModelEnum.SelectUserInfo;
                    break;
                case "1"://修改密码
                    viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPW;
                    break;
                // Shows the bound number masked as the first three digits, four asterisks and the
                // last four, e.g. 13812345678 becomes 138****5678. The Substring calls need at
                // least 11 characters.
                case "2":
                    //手机绑定
                    viewModel.PhoneNumber = string.IsNullOrEmpty(CommonParamter.Instance.PhoneNumber) ? "" : CommonParamter.Instance.PhoneNumber.Substring(0, 3)
                        + "****" + CommonParamter.Instance.PhoneNumber.Substring(7, 4);//隐藏手机号中间四位
                    viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone;
                    break;
            }
        }

        /// <summary>
        /// If GoToChangePW opened the password page, the user must confirm leaving, and editing is
        /// switched back on. The user may then leave only if a phone is bound, editing is globally
        /// off or this is a visitor login. Otherwise the phone field is cleared and a bind prompt
        /// shown, and the control stays open.
        /// </summary>
        private void btn_return_Click(object sender, RoutedEventArgs e)
        {
            if (isSysModifyPw)
            {
                if (!SELMELIO.Windows.CustomMessageBox.Question("为确保您的账号安全，建议在绑定手机号后先修改密码。是否退出修改？", "是", "否", Window.GetWindow(this), WindowStartupLocation.CenterScreen))
                {
                    return;
                }
                viewModel.IsEditable = true;
            }
            if (CommonParamter.Instance.IsBindPhone || !AppConstants.IsEditable || CommonParamter.Instance.IsVisitorLogin)
            {
                WhenBackToMainWindowHandler?.Invoke(null, null);
                return;
            }
            viewModel.PhoneNumber = "";
            CustomMessageBox.Info("请先" + "绑定新的手机号", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
        }
        /// <summary>
        /// Checks run in order and stop at the first failure, each writing to one tip property. The
        /// old password must be present and equal UserPassword, and the new password and its repeat
        /// must be present, equal and match the pattern. Only then is the server called,
        /// synchronously on the UI thread.
        /// </summary>
        private void btnModifyPWOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.PasswordOld))
            {
                viewModel.PasswordOldTip = "旧密码不能为空";
                return;
            }
            if (viewModel.PasswordOld != UserPassword)
            {
                viewModel.PasswordOldTip = "旧密码不正确";
                return;
            }
            if (string.IsNullOrEmpty(viewModel.ResetCode))
            {
                viewModel.ResetCodeTip = "新密码不能为空";
                return;
            }
            if (string.IsNullOrEmpty(viewModel.ResetCodeAgain))
            {
                viewModel.ResetCodeSecondTip = "再次输入新密码不能为空";
                return;
            }
            if (viewModel.ResetCode != viewModel.ResetCodeAgain)
            {
                viewModel.ResetCodeTip = "两次密码输入不一致，请重新输入";
                return;
            }
            // IgnorePatternWhitespace drops the layout whitespace and turns each # text into a
            // comment. The third lookahead needs a run of printable ASCII followed by a character
            // that is neither letter nor digit. Example: "abc12345!" passes, "abcd1234" fails for
            // lack of a symbol, and "a1!" fails on length.
            string pasModel = @"
            ^
            (?=.*[0-9])                     #必须包含数字
            (?=.*[a-zA-Z])                  #必须包含小写或大写字母
            (?=([\x21-\x7e]+)[^a-zA-Z0-9])  #必须包含特殊符号
            .{8,20}                         #至少8个字符，最多20个字符
            $
            ";
            Regex passWordRegex = new Regex(pasModel, RegexOptions.IgnorePatternWhitespace | RegexOptions.Singleline);
            if (!passWordRegex.IsMatch(viewModel.ResetCode))
            {
                viewModel.ResetCodeTip = "新密码由8-20个字符组成，必须同时包含字母、数字、符号";
                return;
            }
            // On success the new password becomes the local comparison value, and the
            // system-requested flag is cleared so returning no longer asks. All inputs and tips
            // are emptied. On failure the server's ErrorMsg is shown under the new password.
            if (ViewModel.PersonalInfoBaseViewModel.UpdatePwd(viewModel.PasswordOld, viewModel.ResetCode))
            {
                UserPassword = viewModel.ResetCode;
                this.isSysModifyPw = false;
                CustomMessageBox.Info("密码已修改", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                viewModel.ResetCodeTip = "";
                viewModel.PasswordOld = "";
                viewModel.PasswordOldTip = "";
                viewModel.ResetCode = "";
                viewModel.ResetCodeSecondTip = "";
                viewModel.ResetCodeAgain = "";
            }
            else
            {
                viewModel.ResetCodeTip = ViewModel.PersonalInfoBaseViewModel.ErrorMsg;
            }
        }

        /// <summary>
        /// Starts replacing the number. The masked number is cleared so that the user types the
        /// full current number on the SelectModifyPhone2 page.
        /// </summary>
        private void btn_ToModifyPhone_Click(object sender, RoutedEventArgs e)
        {
            viewModel.PhoneNumber = "";
            viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone2;
        }

        /// <summary>
        /// First unbinding step. The typed number must match the mobile pattern (an optional
        /// leading 0, then 13 to 19 and nine more digits, e.g. 13812345678) and equal the session
        /// number exactly. UnBindPhone is then called with an empty code and "1". Success enables
        /// Next and starts the btnAnimation storyboard; failure disables Next and shows ErrorMsg.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(CommonParamter.Instance.PhoneNumber))
            {
                viewModel.PhoneNumberTip = "请输入要绑定的手机号码";
                return;
            }
            if (!Regex.IsMatch(viewModel.PhoneNumber, "^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                viewModel.PhoneNumberTip = "请输入正确的手机号";
                return;
            }
            if (CommonParamter.Instance.PhoneNumber != viewModel.PhoneNumber)
            {
                viewModel.PhoneNumberTip = "输入的手机号不正确，请重新输入";
                return;
            }
            // The task reads the session number directly. All control and tip changes go back to
            // the UI thread through BeginInvoke.
            Task.Factory.StartNew(() =>
            {
                if (ViewModel.PersonalInfoBaseViewModel.UnBindPhone(CommonParamter.Instance.PhoneNumber, "", "1"))
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        btn_ModifyPhoneNext.IsEnabled = true;
                        viewModel.SmsCodeTip = "";
                        var sb = (this.Resources["btnAnimation"] as Storyboard);
                        sb.Begin();
                        viewModel.PhoneNumberTip = "";
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        btn_ModifyPhoneNext.IsEnabled = false;
                        viewModel.SmsCodeTip = ViewModel.PersonalInfoBaseViewModel.ErrorMsg;
                    }));
                }
            });
        }

        /// <summary>
        /// Abandons the change: the entered code is cleared, the masked number restored (needing 11
        /// characters, as above) and the SelectModifyPhone1 page selected.
        /// </summary>
        private void btn_cancelfirst_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SmsCode = "";
            viewModel.PhoneNumber = string.IsNullOrEmpty(CommonParamter.Instance.PhoneNumber) ? "" : CommonParamter.Instance.PhoneNumber.Substring(0, 3)
                       + "****" + CommonParamter.Instance.PhoneNumber.Substring(7, 4);
            viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone1;
        }

        /// <summary>
        /// Second unbinding step, sending the entered code with "2". On success IsBindPhone is
        /// cleared from the worker thread and the SelectModifyPhone3 page is shown, where
        /// navigation stays blocked until a number is bound. On failure both code fields are
        /// emptied and Next is disabled, so the first step must be repeated.
        /// </summary>
        private void btn_ModifyPhoneNext_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.SmsCode))
            {
                viewModel.SmsCodeTip = "请输入验证码";
                return;
            }
            Task.Factory.StartNew(() =>
            {
                if (ViewModel.PersonalInfoBaseViewModel.UnBindPhone(CommonParamter.Instance.PhoneNumber, viewModel.SmsCode, "2"))
                {
                    CommonParamter.Instance.IsBindPhone = false;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone3;
                        viewModel.SmsCodeTip = "";
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        viewModel.SmsCode2 = "";
                        viewModel.SmsCode = "";
                        btn_ModifyPhoneNext.IsEnabled = false;
                        viewModel.SmsCodeTip = ViewModel.PersonalInfoBaseViewModel.ErrorMsg;
                    }));
                }
            });
        }

        /// <summary>
        /// First step of binding the new number. Tips are cleared, the number is checked against
        /// the same mobile pattern, and BindPhone is called with an empty code and "1". Success
        /// enables the confirm button and starts btnAnimation2; failure disables it and shows
        /// ErrorMsg.
        /// </summary>
        private void btn_GetSmsCodeNewPhone_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SmsCodeTip2 = "";
            viewModel.PhoneNumberNewTip = "";
            if (string.IsNullOrEmpty(viewModel.PhoneNumberNew))
            {
                viewModel.PhoneNumberNewTip = "请输入要绑定的手机号码";
                return;
            }
            if (!Regex.IsMatch(viewModel.PhoneNumberNew, "^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                viewModel.PhoneNumberNewTip = "请输入正确的手机号";
                return;
            }
            Task.Factory.StartNew(() =>
            {
                if (ViewModel.PersonalInfoBaseViewModel.BindPhone(viewModel.PhoneNumberNew, "", "1"))
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        btn_ModifyPhoneNumber.IsEnabled = true;
                        viewModel.SmsCodeTip2 = "";
                        var sb = (this.Resources["btnAnimation2"] as Storyboard);
                        sb.Begin();
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        viewModel.SmsCodeTip2 = ViewModel.PersonalInfoBaseViewModel.ErrorMsg;
                        btn_ModifyPhoneNumber.IsEnabled = false;
                    }));
                }
            });
        }

        /// <summary>
        /// Final binding step: the same number checks plus a required code, then BindPhone with
        /// that code and "2".
        /// </summary>
        private void btn_ModifyPhoneNumber_Click(object sender, RoutedEventArgs e)
        {
            viewModel.PhoneNumberNewTip = "";
            viewModel.SmsCodeTip2 = "";
            if (string.IsNullOrEmpty(viewModel.PhoneNumberNew))
            {
                viewModel.PhoneNumberNewTip = "请输入要绑定的手机号码";
                return;
            }
            if (!Regex.IsMatch(viewModel.PhoneNumberNew, "^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                viewModel.PhoneNumberNewTip = "请输入正确的手机号";
                return;
            }
            if (string.IsNullOrEmpty(viewModel.SmsCode2))
            {
                viewModel.SmsCodeTip2 = "请输入验证码";
                return;
            }
            Task.Factory.StartNew(() =>
            {

                if (ViewModel.PersonalInfoBaseViewModel.BindPhone(viewModel.PhoneNumberNew, viewModel.SmsCode2, "2"))
                {
                    // On success all session updates happen on the UI thread. The new number
                    // becomes the session number and is shown masked, and IsBindPhone is set so
                    // navigation is free again. Codes and tips from every step are cleared, and
                    // the page returns to SelectModifyPhone.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommonParamter.Instance.PhoneNumber = viewModel.PhoneNumberNew;
                        viewModel.PhoneNumberNew = "";
                        viewModel.PhoneNumber = CommonParamter.Instance.PhoneNumber.Substring(0, 3)
                                     + "****" + CommonParamter.Instance.PhoneNumber.Substring(7, 4);//隐藏手机号中间四位
                        CommonParamter.Instance.IsBindPhone = true;
                        viewModel.SmsCodeTip2 = "";
                        viewModel.PhoneNumberNewTip = "";
                        viewModel.SmsCodeTip = "";
                        viewModel.SmsCode = "";

                        CustomMessageBox.Info("手机号绑定成功", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                        viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone;
                    }));
                }
                else
                {
                    // On failure the displayed phone is emptied and the server message shown
                    // beside the code, while the typed new number stays for another try.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        viewModel.PhoneNumber = "";
                        viewModel.SmsCodeTip2 = ViewModel.PersonalInfoBaseViewModel.ErrorMsg;
                    }));
                }
            });
        }

        /// <summary>
        /// Opens the same photo picker and upload as btn_ToModifyPhoto_Click.
        /// </summary>
        private void PhotoButton_Click(object sender, RoutedEventArgs e)
        {
            btn_ToModifyPhoto_Click(sender, e);
        }



        /// <summary>
        /// Validates in order, with a message box at the first failure. A sex must be chosen, and
        /// an identity too unless the session role is 3. A stage other than null or the "-100"
        /// entry is needed, at least one subject when Teacher is set, and a school name of 1 to 100
        /// characters.
        /// </summary>
        private void btnSubmitUserinfo_Click(object sender, RoutedEventArgs e)
        {
            if (!viewModel.SexWoman && !viewModel.SexMan)
            {
                SELMELIO.Windows.CustomMessageBox.Info("请选择性别。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            if (CommonParamter.Instance.AccToken.userAttribute.role != 3)
            {
                if (!viewModel.Teacher && !viewModel.Student)
                {
                    SELMELIO.Windows.CustomMessageBox.Info("请选择身份。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                    return;
                }
            }
            if (viewModel.SelectedXD == null || viewModel.SelectedXD.Id == "-100")
            {
                SELMELIO.Windows.CustomMessageBox.Info("请选择学段。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            if (viewModel.Teacher && viewModel.XKList.Where(a => a.Selected == true).ToList().Count == 0)
            {
                SELMELIO.Windows.CustomMessageBox.Info("请选择学科。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            if (string.IsNullOrEmpty(viewModel.SchoolName))
            {
                SELMELIO.Windows.CustomMessageBox.Info("请填写学校名称。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            if (viewModel.SchoolName.Length > 100)
            {
                SELMELIO.Windows.CustomMessageBox.Info("学校名称长度不超过100。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            // Selected subject IDs are joined with '|', e.g. IDs 2 and 5 give "2|5". The trailing
            // separator is removed, and no selection gives an empty string. The builder is filled
            // here on the UI thread before the task reads it.
            var selectXkList = (from xk in viewModel.XKList where xk.Selected == true select xk);
            StringBuilder sb = new StringBuilder();
            if (selectXkList != null && selectXkList.Count() > 0)
            {
                foreach (var item in selectXkList)
                {
                    sb.Append(item.Id + "|");
                }
                sb.Remove(sb.Length - 1, 1);
            }
            // UpdateUserInfo runs in the background with the current view model values. The photo
            // path it sends is set only by a successful upload in btn_ToModifyPhoto_Click.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var realuserName = viewModel.RealUserName;
                var xd = viewModel.SelectedXD?.Id?.ToString();
                var school = viewModel.SchoolName;
                var sex = viewModel.SexId;
                var roleName = viewModel.TypeId;
                var xk = sb.ToString();
                if (ViewModel.PersonalInfoBaseViewModel.UpdateUserInfo(realuserName, xd, school, sex.ToString(), viewModel.UserId, roleName, xk, viewModel.UploadPhotoRelativeUrl))
                {
                    // On success the session copy of the profile is updated from the worker thread
                    // so later reads match what was sent. The photo fields change only when an
                    // uploaded path exists.
                    CommonParamter.Instance.IsTeacher = viewModel.Teacher;
                    CommonParamter.Instance.AccToken.userAttribute.sex = viewModel.SexId.ToString();
                    CommonParamter.Instance.AccToken.userAttribute.school = viewModel.SchoolName;
                    CommonParamter.Instance.AccToken.userAttribute.rkxd = viewModel.SelectedXD.Id;
                    CommonParamter.Instance.AccToken.userAttribute.zxxkc = sb.ToString();
                    if (!string.IsNullOrEmpty(viewModel.UploadPhotoRelativeUrl))
                    {
                        CommonParamter.Instance.AccToken.userAttribute.photo = viewModel.UploadPhotoRelativeUrl;
                        CommonParamter.Instance.UserPhoto = viewModel.UploadPhotoRelativeUrl;
                    }
                    // Invoke blocks the worker until the message box closes, so
                    // WhenUserinfoUpdateHandler fires only after that.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CustomMessageBox.Info("信息修改成功", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                        WhenUserinfoUpdateHandler?.Invoke(null, null);
                    }));
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CustomMessageBox.Info("信息修改失败:" + ViewModel.PersonalInfoBaseViewModel.ErrorMsg + "，请稍候重试。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                    }));
                }
            });
        }

        /// <summary>
        /// Lets the user pick a JPG or PNG file and rejects files of 2 MiB (2,097,152 bytes) or
        /// more. It shows the file at once as the preview, then uploads it synchronously under a
        /// new GUID file name. Any exception is only logged, and the user sees no message.
        /// </summary>
        private void btn_ToModifyPhoto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = "默认|*.jpg;*.png;*.jpeg|JPG|*.jpg|PNG|*.png|JPEG|*.jpeg";
                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                var file = openFileDialog.FileName;
                var fileInfo = new System.IO.FileInfo(file);
                if (fileInfo.Length >= 2 * 1024 * 1024)
                {
                    CustomMessageBox.Info("选择的头像文件过大!（建议选择小于2M的头像图片）", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                    return;
                }
                // The preview is set before the upload, so it stays even if the upload fails.
                viewModel.UploadPhotoLocalUrl = ImageHelper.CreateBitmapImage(file, null, null);
                //先上传图片然后获取路径地址
                string tempfileName = Guid.NewGuid().ToString() + System.IO.Path.GetExtension(file);

                var clientId = CommonParamter.Instance.ClientId;
                var userId = CommonParamter.Instance.CurrentUserId;
                var path = "/mycloud/" + clientId + "/" + userId + "/photo/";
                // The leading '/' is stripped for the upload call, e.g. "/mycloud/c1/u1/photo/"
                // becomes "mycloud/c1/u1/photo/". The relative URL stored afterwards gets it back,
                // giving "/mycloud/c1/u1/photo/<guid>.png".
                if (path.StartsWith("/") || path.StartsWith("\\"))
                {
                    path = path.Substring(1);
                }

                var helper = new UpLoadHelper();
                var ret = helper.UploadUserPhoto(file, path, tempfileName, null);

                if (ret)
                {
                    // Path.Combine adds no separator because the path already ends with '/'.
                    // btnSubmitUserinfo_Click sends this URL and stores it in the session.
                    viewModel.UploadPhotoRelativeUrl = System.IO.Path.Combine(path, tempfileName);
                    if (!viewModel.UploadPhotoRelativeUrl.StartsWith("/"))
                        viewModel.UploadPhotoRelativeUrl = "/" + viewModel.UploadPhotoRelativeUrl;
                }
                else
                {
                    CustomMessageBox.Info("头像上传失败，请重试。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("上传头像失败！" + ex.ToString());
            }
        }

        /// <summary>
        /// Clicking the photo ellipse opens the same picker. btn_ToModifyPhoto_Click never reads
        /// the null sender and args.
        /// </summary>
        private void Ellipse_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.btn_ToModifyPhoto_Click(null, null);
        }

        /// <summary>
        /// Entering or leaving a password box clears the tips on every page, not just the tip for
        /// that box.
        /// </summary>
        private void WatermarkPasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearModelValue();
        }

        /// <summary>
        /// Empties only the validation tips; typed values and codes are kept.
        /// </summary>
        private void ClearModelValue()
        {
            viewModel.SmsCodeTip2 = string.Empty;
            viewModel.PhoneNumberNewTip = string.Empty;
            viewModel.SmsCodeTip = string.Empty;
            viewModel.PasswordOldTip = string.Empty;
            viewModel.ResetCodeTip = string.Empty;
            viewModel.ResetCodeSecondTip = string.Empty;
            viewModel.PhoneNumberTip = "";
        }

        private void WatermarkPasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ClearModelValue();
        }
    }
}
