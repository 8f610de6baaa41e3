/*
 * Runs a WPF user-profile panel whose view model holds all shown state, with a ListBox menu
 * switching viewModel.SelectMode between profile info, password change and phone binding. Outside
 * callers use SetUserInfoValue or GoToChangePW to load values from the shared
 * CommonParamter.Instance session and pick a mode, and SetSelect then syncs the ListBox to that
 * mode. Button handlers check view-model fields, write tip strings when a check fails, and call
 * static PersonalInfoBaseViewModel methods, mostly on background tasks whose results come back
 * through the Dispatcher. Rebinding a phone calls UnBindPhone and then BindPhone, each first with
 * an empty code and "1", then with the entered code and "2". Leaving the panel and saving the
 * profile are reported through the two internal handlers.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Windows;
using SELMELIO.Logs;
using System.IO.Compression;
using System.Windows.Media.Animation;
using SELMELIO.Utilities;
using SELMELIO.SelvaRa.Common;

namespace miviTo.UserControls
{
    using SELMELIO.SelvaRa.Model;
    using miviTo.ViewModel;
    using SELMELIO.LantevanUtility;
    using WatermarkTextBox = Xceed.Wpf.Toolkit.WatermarkTextBox;

    /// <summary>
    /// 用户信息模块功能
    /// </summary>
    public partial class UserInfoUserControl : UserControl
    {
        /// <summary>
        /// Created once per control and set as the DataContext, so every binding and handler in
        /// this control reads and writes this same instance.
        /// </summary>
        PersonalInfoBaseViewModel viewModel = new PersonalInfoBaseViewModel();

        /// <summary>
        /// 用户密码
        /// </summary>
        internal string UserPassword { get; set; }
        /// <summary>
        /// 用户设置密码
        /// </summary>
        internal bool IsUserModifyPw { get; set; }

        /// <summary>
        /// Raised with null sender and args by btn_return_Click, only when leaving is allowed.
        /// </summary>
        internal EventHandler WhenBackToMainWindowHandler;
        /// <summary>
        /// Raised on the UI thread with null arguments after a profile save succeeds and the
        /// session values have been updated.
        /// </summary>
        internal EventHandler WhenUserinfoUpdateHandler;

        // 系统引导修改密码
        private bool isSysModifyPw = false;

        /// <summary>
        /// The DataContext is set right after InitializeComponent, so bindings resolve against
        /// viewModel; the Loaded handler it attaches has an empty body.
        /// </summary>
        public UserInfoUserControl()
        {
            InitializeComponent();
            this.DataContext = viewModel;
            this.Loaded += UserInfoControl_Loaded;
        }

        #region 对外操作方法

        /// <summary>
        /// 跳转到修改密码
        /// </summary>
        internal void GoToChangePW()
        {
            // Dispatcher.Invoke lets callers on any thread use this method and blocks them until
            // the mode switch is done.
            Dispatcher.Invoke(new Action(() =>
            {
                if (viewModel != null)
                {
                    viewModel.PhoneNumber = CommonParamter.Instance.PhoneNumber ?? "";
                    // The flag makes btn_return_Click ask for confirmation before leaving; a
                    // successful password change clears it again.
                    isSysModifyPw = true;
                    viewModel.IsEditable = false;
                    viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPW;
                    SetSelect();
                }
            }));
        }

        /// <summary>
        /// 根据模型的选择设置Listbox选中
        /// </summary>
        private void SetSelect()
        {
            // The handler is detached while SelectedIndex is set, so a programmatic change does
            // not run menuListBox_SelectionChanged, which would set SelectMode again and, for
            // index 2, overwrite PhoneNumber with the masked form. The indices must follow the
            // ListBox item order: 0 info, 1 password, 2 phone; other modes leave the selection as
            // it is.
            menuListBox.SelectionChanged -= menuListBox_SelectionChanged;
            switch (viewModel.SelectMode)
            {
                case ModifySelectModelEnum.SelectUserInfo:
                    menuListBox.SelectedIndex = 0;
                    break;
                case ModifySelectModelEnum.SelectModifyPW:
                    menuListBox.SelectedIndex = 1;
                    break;
                case ModifySelectModelEnum.SelectModifyPhone:
                    menuListBox.SelectedIndex = 2;
                    break;
                default:
                    break;
            }
            menuListBox.SelectionChanged += menuListBox_SelectionChanged;
        }

        /// <summary>
        /// 设置用户信息 给viewmodel对象的值
        /// </summary>
        internal void SetUserInfoValue()
        {
            // Only tips, SMS codes and the new number are reset here; the other fields are then
            // overwritten from the session.
            ClearModelValue();
            viewModel.SmsCode = "";
            viewModel.SmsCode2 = "";
            viewModel.PhoneNumberNew = "";
            viewModel.SelectMode = ModifySelectModelEnum.SelectUserInfo;
            SetSelect();
            // Editing is allowed only for a non-visitor login when AppConstants.IsEditable is set;
            // visitors also see "********" for their user id and school.
            viewModel.IsEditable = !CommonParamter.Instance.IsVisitorLogin && AppConstants.IsEditable;
            viewModel.IsSectionEditable = !AppConstants.IsSectionAuthorise;
            viewModel.UserId = CommonParamter.Instance.IsVisitorLogin ? "********" : CommonParamter.Instance.LoginUserId;
            viewModel.PhoneNumber = CommonParamter.Instance.PhoneNumber ?? "";
            string xd = string.Empty;
            // rkxd holds '|'-separated values and only the first goes to InitComboxData. For
            // example "a|b" gives "a"; "|" splits to no entries, so the empty fallback is used.
            if (CommonParamter.Instance.IsLogin && CommonParamter.Instance.AccToken != null && CommonParamter.Instance.AccToken.userAttribute != null && !string.IsNullOrEmpty(CommonParamter.Instance.AccToken.userAttribute.rkxd))
            {
                var xdsTemp = CommonParamter.Instance.AccToken.userAttribute.rkxd.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (xdsTemp == null || xdsTemp.Length == 0)
                {
                    xdsTemp = new string[] { "" };
                }
                xd = xdsTemp[0];
            }


            viewModel.RealUserName = CommonParamter.Instance.AccToken?.userAttribute?.rname?.ToString();
            // A sex value of "2" sets SexMan and "1" sets SexWoman; any other value or a missing
            // attribute leaves both false, which btnSubmitUserinfo_Click later refuses.
            viewModel.SexMan = CommonParamter.Instance.AccToken?.userAttribute?.sex?.ToString() == "2";
            viewModel.SexWoman = CommonParamter.Instance.AccToken?.userAttribute?.sex?.ToString() == "1";

            viewModel.Teacher = CommonParamter.Instance.IsTeacher;
            viewModel.Student = CommonParamter.Instance.IsStudent;

            // With neither session flag set, the role defaults to Student.
            if (!viewModel.Student && !viewModel.Teacher)
            {
                viewModel.Student = true;
            }
            // The role radio buttons are always disabled; BeginInvoke queues this, so when called
            // on the UI thread it runs after this method returns.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                rb_student.IsEnabled = false;
                rb_teacher.IsEnabled = false;
            }));
            viewModel.SchoolName = CommonParamter.Instance.IsVisitorLogin ? "********" : CommonParamter.Instance.AccToken?.userAttribute?.school?.ToString();
            Dispatcher.BeginInvoke(new Action(() =>
            {

                if (!string.IsNullOrEmpty(CommonParamter.Instance.UserPhoto))
                {
                    var localUserPath = Path.Combine(SdkConstants.SdkDirectory, "Data", "Users", CommonParamter.Instance.CurrentUserId, Path.GetFileName(CommonParamter.Instance.UserPhoto));
                    if (File.Exists(localUserPath))
                    {
                        viewModel.UploadPhotoLocalUrl = ImageHelper.CreateBitmapImage(localUserPath);
                    }
                    else
                    {
                        viewModel.UploadPhotoLocalUrl = new BitmapImage(new Uri("pack://application:,,,/miviTo;component/Resources/Images/default_photo.png", UriKind.Absolute));
                    }
                }
                else
                {
                    viewModel.UploadPhotoLocalUrl = new BitmapImage(new Uri("pack://application:,,,/miviTo;component/Resources/Images/default_photo.png", UriKind.Absolute));
                }
            }));
            // Invoke runs synchronously, so the section combo data is ready before the password
            // fields are cleared below.
            Dispatcher.Invoke(new Action(() => { viewModel.InitComboxData(xd, ""); }));
            viewModel.PasswordOld = "";
            viewModel.ResetCode = "";
            viewModel.ResetCodeAgain = "";
        }
        #endregion

        private void UserInfoControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reuses the button handler; it ignores its arguments, so passing null is enough.
        /// </summary>
        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btn_ToModifyPhoto_Click(null, null);
        }

        private void btn_ToModifyPhoto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a DialogResult of OK goes on; cancelling the dialog returns with nothing
                // changed.
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Filter = "默认|*.jpg;*.png;*.jpeg" +
                     "|JPG|*.jpg|PNG|*.png|JPEG|*.jpeg";

                var pr = ofd.ShowDialog();

                if (pr != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                var path = ofd.FileName;
                FileInfo fileInfo = new FileInfo(path);
                // The limit is 2 * 1024 * 1024 = 2,097,152 bytes; a file of exactly that size is
                // already rejected.
                if (fileInfo.Length >= 2 * 1024 * 1024)
                {
                    CustomMessageBox.Info("选择的头像文件过大!（建议选择小于2M的头像图片）", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                    return;
                }
                // The preview is set before uploading and stays shown even if the upload then
                // fails.
                viewModel.UploadPhotoLocalUrl = ImageHelper.CreateBitmapImage(path);

                // A new GUID name with the original extension is used for each upload, so uploads
                // never overwrite an earlier server file by name.
                var postName = Guid.NewGuid().ToString() + Path.GetExtension(path);
                var clientId = CommonParamter.Instance.ClientId;
                var userId = CommonParamter.Instance.CurrentUserId;
                // For example OrgsPath "/a/b/" and LoginUserId "u1" give
                // "/my_cloud/a/b/u1/sys/photo/", and the next step strips the leading slash to
                // give "my_cloud/a/b/u1/sys/photo/".
                var relativeFolder = "/my_cloud/" + CommonParamter.Instance.OrgsPath.Trim('/') + "/" + CommonParamter.Instance.LoginUserId.Trim('/') + "/sys/photo/";

                if (relativeFolder.StartsWith("/") || relativeFolder.StartsWith("\\"))
                  relativeFolder = relativeFolder.Substring(1);
                var isUploaded = new UpLoadHelper().UploadUserPhoto(path, relativeFolder, postName);
                if (isUploaded)
                {
                    // Path.Combine appends the name after the trailing slash, and a leading "/" is
                    // restored, giving "/my_cloud/a/b/u1/sys/photo/<guid>.png". The URL is only
                    // kept in the view model; btnSubmitUserinfo_Click sends it to the server and
                    // copies it into the session.
                    viewModel.UploadPhotoRelativeUrl = Path.Combine(relativeFolder, postName);
                    if (!viewModel.UploadPhotoRelativeUrl.StartsWith("/"))
                    {
                        viewModel.UploadPhotoRelativeUrl = "/" + viewModel.UploadPhotoRelativeUrl;
                    }

                }
                else
                {
                    CustomMessageBox.Info("头像上传失败，请重试。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the dialog or the upload, is only logged; the
                // user sees no message.
                LogHelper.Instance.Error("上传头像失败！" + ex.ToString());

            }
        }


        /// <summary>
        /// Clears only the tip texts, never the entered values.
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

        private void menuListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = -1;
            selectedIndex = menuListBox.SelectedIndex;
            if (selectedIndex < 0)
                return;

            // After unbinding in btn_ModifyPhoneNext_Click, IsBindPhone is false and the mode is
            // SelectModifyPhone3. Any menu click is then refused until a new number is bound,
            // which keeps the user inside the rebinding flow.
            if (!CommonParamter.Instance.IsBindPhone
                && AppConstants.IsEditable
                && !CommonParamter.Instance.IsVisitorLogin
                && viewModel.SelectMode == ModifySelectModelEnum.SelectModifyPhone3)
            {
                viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone3;
                CustomMessageBox.Info("请先绑定新的手机号", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }

            // The index-to-mode mapping must stay the reverse of SetSelect.
            switch (selectedIndex)
            {
                case 0:
                    viewModel.SelectMode = ModifySelectModelEnum.SelectUserInfo;
                    break;
                case 1:
                    viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPW;
                    break;
                case 2:
                    // Masks the bound number as its first three characters, "****" and the four
                    // characters from index 7, e.g. "13812345678" becomes "138****5678".
                    // A null or empty PhoneNumber shows as empty; otherwise it must be at least 11
                    // characters long, or Substring throws.
                    viewModel.PhoneNumber = string.IsNullOrEmpty(CommonParamter.Instance.PhoneNumber) ? "" : string.Format("{0}****{1}", CommonParamter.Instance.PhoneNumber.Substring(0, 3), CommonParamter.Instance.PhoneNumber.Substring(7, 4));
                    viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The checks run in order: sex, role, section, subjects for teachers, and a school name of
        /// 1 to 100 characters. The first failing check shows its message and stops the submit.
        /// </summary>
        private void btnSubmitUserinfo_Click(object sender, RoutedEventArgs e)
        {
            if (!viewModel.SexWoman && !viewModel.SexMan)
            {
                CustomMessageBox.Info("请选择性别。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            // The role check is skipped when userAttribute.role is 3. AccToken and userAttribute
            // are read here without null checks, so a logged-in session is assumed.
            if (CommonParamter.Instance.AccToken.userAttribute.role != 3 && !viewModel.Teacher && !viewModel.Student)
            {
                CustomMessageBox.Info("请选择身份。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            // A null selection or one whose Id is "-100" counts as no section chosen.
            if (viewModel.SelectedXD == null || viewModel.SelectedXD.Id == "-100")
            {
                CustomMessageBox.Info("请选择学段。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            if (viewModel.Teacher)
            {
                if (viewModel.XKList.Where(a => a.Selected).ToList().Count == 0)
                {
                    CustomMessageBox.Info("请选择学科。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                    return;
                }
            }
            if (string.IsNullOrEmpty(viewModel.SchoolName))
            {
                CustomMessageBox.Info("请填写学校名称。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            if (viewModel.SchoolName.Length > 100)
            {
                CustomMessageBox.Info("学校名称长度不超过100。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                return;
            }
            // Selected subject ids are joined with '|' and the trailing separator is removed. For
            // example ids "1" and "3" give "1|3|" and then "1|3"; with none selected the string
            // stays empty.
            var gclasss = viewModel.XKList.Where(xk =>
            {
                return xk.Selected;
            });
            var sb = new System.Text.StringBuilder();
            if (gclasss != null && gclasss.Count() > 0)
            {
                foreach (var gc in gclasss)
                {
                    sb.Append(gc.Id + "|");
                }
                sb.Remove(sb.Length - 1, 1);
            }

            // The update runs on a pool thread and reads the view model there. The session copy is
            // changed only after the server accepts, so the local values match what was saved.
            Task.Factory.StartNew(() =>
            {
                if (PersonalInfoBaseViewModel.UpdateUserInfo(viewModel.RealUserName, viewModel.SelectedXD?.Id?.ToString(), viewModel.SchoolName, viewModel.SexId.ToString(), viewModel.UserId, viewModel.TypeId, sb.ToString(), viewModel.UploadPhotoRelativeUrl))
                {
                    CommonParamter.Instance.IsTeacher = viewModel.Teacher;
                    CommonParamter.Instance.AccToken.userAttribute.sex = viewModel.SexId.ToString();
                    CommonParamter.Instance.AccToken.userAttribute.school = viewModel.SchoolName;
                    CommonParamter.Instance.AccToken.userAttribute.rkxd = viewModel.SelectedXD.Id;
                    CommonParamter.Instance.AccToken.userAttribute.zxxkc = sb.ToString();
                    // An empty photo URL means no new upload in this session, so the stored photo
                    // is kept.
                    if (!string.IsNullOrEmpty(viewModel.UploadPhotoRelativeUrl))
                    {
                        CommonParamter.Instance.AccToken.userAttribute.photo = viewModel.UploadPhotoRelativeUrl;
                        CommonParamter.Instance.UserPhoto = viewModel.UploadPhotoRelativeUrl;
                    }

                    // Back on the UI thread for the message box and the update event.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        SELMELIO.Windows.CustomMessageBox.Info("信息修改成功", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                        WhenUserinfoUpdateHandler?.Invoke(null, null);

                    }));

                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        SELMELIO.Windows.CustomMessageBox.Info("信息修改失败:" + PersonalInfoBaseViewModel.ErrorMsg + "，请稍候重试。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                    }));
                }
            });
        }

        /// <summary>
        /// A password change started by GoToChangePW first asks whether to quit it, and answering
        /// no keeps the user here. Leaving is allowed only when a phone is bound, editing is
        /// disabled or the login is a visitor; otherwise the displayed number is cleared and the
        /// user is asked to bind a number.
        /// </summary>
        private void btn_return_Click(object sender, RoutedEventArgs e)
        {
            //从验证登录直接跳修改密码，退出前需确认
            if (isSysModifyPw)
            {
                bool is_modify = CustomMessageBox.Question("为确保您的账号安全，建议在绑定手机号后先修改密码。是否退出修改？", "是", "否", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                if (!is_modify)
                    return;

                viewModel.IsEditable = true;
            }



            if (CommonParamter.Instance.IsBindPhone || !AppConstants.IsEditable || CommonParamter.Instance.IsVisitorLogin)
            {
                WhenBackToMainWindowHandler?.Invoke(null, null);
            }
            else
            {
                viewModel.PhoneNumber = "";
                CustomMessageBox.Info("请先绑定新的手机号", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
            }
        }

        /// <summary>
        /// Focus changes on a password box clear every tip, not only the password ones.
        /// </summary>
        private void WatermarkPasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearModelValue();
        }

        private void WatermarkPasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ClearModelValue();
        }

        /// <summary>
        /// Runs on the UI thread, unlike the other server calls here. Checks are in order: old
        /// password present, old password equal to the cached UserPassword (a local compare before
        /// any request), new password present, confirmation present, both equal, then the pattern.
        /// </summary>
        private void btnModifyPWOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.PasswordOld))
            {
                viewModel.PasswordOldTip = "旧密码不能为空";
                return;
            }

            if (viewModel.PasswordOld != this.UserPassword)
            {
                viewModel.PasswordOldTip = "旧密码不正确";
                return;
            }
            if (string.IsNullOrEmpty(viewModel.ResetCode))
            {
                viewModel.ResetCodeTip = "请输入新密码";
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
            // IgnorePatternWhitespace lets the pattern span several lines with the # notes; each
            // requirement is a lookahead, followed by a match of 8 to 20 characters.
            Regex reg = new Regex(
           @"
            (?=.*[0-9])                     #必须包含数字
            (?=.*[a-zA-Z])                  #必须包含小写或大写字母
            (?=([\x21-\x7e]+)[^a-zA-Z0-9])  #必须包含特殊符号
            .{8,20}                         #至少8个字符，最多20个字符
            ", RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline);

            if (!reg.IsMatch(viewModel.ResetCode))
            {
                viewModel.ResetCodeTip = "新密码由8-20个字符组成，必须同时包含字母、数字、符号";
                return;
            }
            // On success the new password becomes the cached UserPassword for later old-password
            // checks, and isSysModifyPw is cleared so leaving needs no confirmation.
            if (PersonalInfoBaseViewModel.UpdatePwd(viewModel.PasswordOld, viewModel.ResetCode))
            {
                this.UserPassword = viewModel.ResetCode;
                isSysModifyPw = false;
                SELMELIO.Windows.CustomMessageBox.Info("密码已修改", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                viewModel.ResetCodeTip = "";
                viewModel.PasswordOld = "";
                viewModel.PasswordOldTip = "";
                viewModel.ResetCode = "";
                viewModel.ResetCodeSecondTip = "";
                viewModel.ResetCodeAgain = "";
            }
            else
            {
                // The server's error text is shown under the new password field.
                viewModel.ResetCodeTip = PersonalInfoBaseViewModel.ErrorMsg;
            }
        }

        /// <summary>
        /// Moves to SelectModifyPhone2 with an empty number, so the user must type the bound number
        /// again.
        /// </summary>
        private void btn_ToModifyPhone_Click(object sender, RoutedEventArgs e)
        {
            viewModel.PhoneNumber = "";
            viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone2;
        }

        /// <summary>
        /// The typed number must match the pattern and equal the session number exactly. The
        /// pattern takes an optional leading 0, then 13 to 19 and nine more digits, so
        /// "13812345678" and "013812345678" pass and "12812345678" fails.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(CommonParamter.Instance.PhoneNumber))
            {
                viewModel.PhoneNumberTip = "请输入要绑定的手机号码";
                return;
            }
            else if (!Regex.IsMatch(viewModel.PhoneNumber, "^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                viewModel.PhoneNumberTip = "手机号输入不正确";
                return;
            }
            if (CommonParamter.Instance.PhoneNumber != viewModel.PhoneNumber)
            {
                viewModel.PhoneNumberTip = "输入的手机号不正确，请重新输入";
                return;
            }
            // On success the btnAnimation storyboard from this control's resources starts; on
            // failure the server error goes to SmsCodeTip.
            Task.Factory.StartNew(() =>
            {
                if (PersonalInfoBaseViewModel.UnBindPhone(CommonParamter.Instance.PhoneNumber, "", "1"))
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        viewModel.SmsCodeTip = "";
                        (this.Resources["btnAnimation"] as Storyboard).Begin();
                        viewModel.PhoneNumberTip = "";
                        return;
                    }));
                    return;
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    viewModel.SmsCodeTip = PersonalInfoBaseViewModel.ErrorMsg;
                    return;
                }));
            });

        }

        /// <summary>
        /// Goes back to SelectModifyPhone1 and restores the masked number using the same masking as
        /// the menu handler.
        /// </summary>
        private void btn_cancelfirst_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SmsCode = "";
            viewModel.PhoneNumber = string.IsNullOrEmpty(CommonParamter.Instance.PhoneNumber) ? "" : string.Format("{0}****{1}", CommonParamter.Instance.PhoneNumber.Substring(0, 3), CommonParamter.Instance.PhoneNumber.Substring(7, 4));
            viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone1;
        }


        /// <summary>
        /// Sends the entered code with "2". On success IsBindPhone is cleared before the mode
        /// switches to SelectModifyPhone3; from then on the menu and the return button are blocked
        /// until a new number is bound. On failure both code fields are cleared.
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
                if (PersonalInfoBaseViewModel.UnBindPhone(CommonParamter.Instance.PhoneNumber, viewModel.SmsCode, "2"))
                {
                    // This session flag is written from the pool thread, not the UI thread.
                    CommonParamter.Instance.IsBindPhone = false;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone3;
                        viewModel.SmsCodeTip = "";
                        return;
                    }));
                    return;
                }

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    viewModel.SmsCode2 = "";
                    viewModel.SmsCode = "";
                    viewModel.SmsCodeTip = PersonalInfoBaseViewModel.ErrorMsg;
                    return;
                }));
            });


        }

        /// <summary>
        /// 获取绑定新手机的验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_GetSmsCodeNewPhone_Click(object sender, RoutedEventArgs e)
        {

            #region 校验

            // Tips are cleared first, so an earlier message does not stay next to a new result.
            viewModel.SmsCodeTip2 = "";
            viewModel.PhoneNumberNewTip = "";
            if (string.IsNullOrEmpty(viewModel.PhoneNumberNew))
            {
                viewModel.PhoneNumberNewTip = "请输入要绑定的手机号码";
                return;
            }
            else if (!Regex.IsMatch(viewModel.PhoneNumberNew, "^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                viewModel.PhoneNumberNewTip = "请输入正确的手机号";
                return;
            }
            #endregion

            #region 向后台请求发送验证码
            // BindPhone gets an empty code with "1"; on success the btnAnimation2 storyboard
            // starts, and on failure the server error is shown in SmsCodeTip2.
            Task.Factory.StartNew(() =>
            {
                if (PersonalInfoBaseViewModel.BindPhone(viewModel.PhoneNumberNew, "", "1"))
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        viewModel.SmsCodeTip2 = "";
                        (this.Resources["btnAnimation2"] as Storyboard).Begin();
                        return;
                    }));
                    return;
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    viewModel.SmsCodeTip2 = PersonalInfoBaseViewModel.ErrorMsg;
                    return;
                }));

            });

            #endregion
        }

        /// <summary>
        /// 修改绑定新手机号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ModifyPhoneNumber_Click(object sender, RoutedEventArgs e)
        {
            // Checks the new number against the same pattern, then requires the code, and calls
            // BindPhone with "2". On success the session number and IsBindPhone are updated, which
            // unblocks the menu and return button. The mode goes back to SelectModifyPhone and
            // SetSelect shows index 2 without running the menu handler.
            viewModel.PhoneNumberNewTip = "";
            viewModel.SmsCodeTip2 = "";
            #region 校验
            if (string.IsNullOrEmpty(viewModel.PhoneNumberNew))
            {
                viewModel.PhoneNumberNewTip = "请输入要绑定的手机号码";
                return;
            }
            else if (!Regex.IsMatch(viewModel.PhoneNumberNew, "^0?(13|14|15|16|17|18|19)[0-9]{9}$"))
            {
                viewModel.PhoneNumberNewTip = "请输入正确的手机号";
                return;
            }
            else if (string.IsNullOrEmpty(viewModel.SmsCode2))
            {
                viewModel.SmsCodeTip2 = "请输入验证码";
                return;
            }
            Task.Factory.StartNew(() =>
            {
                if (PersonalInfoBaseViewModel.BindPhone(viewModel.PhoneNumberNew, viewModel.SmsCode2, "2"))
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // This must come before the masking line, which reads the session number,
                        // not the view-model field.
                        CommonParamter.Instance.PhoneNumber = viewModel.PhoneNumberNew;
                        viewModel.PhoneNumberNew = "";
                        viewModel.PhoneNumber = string.Format("{0}****{1}", CommonParamter.Instance.PhoneNumber.Substring(0, 3), CommonParamter.Instance.PhoneNumber.Substring(7, 4));
                        CommonParamter.Instance.IsBindPhone = true;
                        viewModel.SmsCodeTip2 = "";
                        viewModel.PhoneNumberNewTip = "";
                        viewModel.SmsCodeTip = "";
                        viewModel.SmsCode = "";
                        CustomMessageBox.Info("手机号绑定成功", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterScreen);
                        viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone;
                        SetSelect();
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // On failure the displayed number is cleared and the server error is shown
                        // under the code field.
                        viewModel.PhoneNumber = "";
                        viewModel.SmsCodeTip2 = PersonalInfoBaseViewModel.ErrorMsg;
                    }));
                    return;
                }
            });

            #endregion


        }
    }
}
