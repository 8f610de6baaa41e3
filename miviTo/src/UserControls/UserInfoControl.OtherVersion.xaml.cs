/*
 * Code-behind for a user profile page with four jobs: showing and editing the logged-in user's
 * profile, changing the password, rebinding the phone number through SMS codes, and uploading a
 * new photo. Every handler reads and writes one shared view model, whose SelectMode decides which
 * panel is shown. Login state comes from the CommonParamter singleton and is written back there
 * after a successful server call. Server calls in the phone and profile handlers run on
 * Task.Factory.StartNew, and their results return to the UI thread through Dispatcher. The phone
 * change is a fixed sequence: verify and unbind the old number with an SMS code, then bind the new
 * number with a second code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using SELMELIO.Windows;

using System.Windows.Forms;
using miviTo.ViewModel;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Logs;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;

using Path = System.IO.Path;

namespace miviTo.UserControls
{
    /// <summary>
    /// UserInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfoControl
    {
        /// <summary>
        /// The one view model behind the page; it is set as DataContext, so every property change
        /// here reaches the bindings, and SelectMode switches between the info, password and phone
        /// panels.
        /// </summary>
        PersonalInfoBaseViewModel viewModel = new PersonalInfoBaseViewModel();

        /// <summary>
        /// 回到主页
        /// </summary>
        internal EventHandler WhenBackToMainWindowHandler;

        /// <summary>
        /// 用户资料修改后通知
        /// </summary>
        internal EventHandler WhenUserinfoUpdateHandler;

        /// <summary>
        /// 用户密码
        /// </summary>
        internal string UserPassword { get; set; }

        /// <summary>
        /// 是否进入修改密码
        /// </summary>
        internal bool IsUserModifyPw { get; set; }

        /// <summary>
        /// 系统主动要求修改密码
        /// </summary>
        private bool isSysModifyPw = false;

        public UserInfoControl()
        {
            InitializeComponent();

            // Bindings resolve against DataContext, so the view model must be assigned before the
            // page is shown for the fields to appear filled.
            this.DataContext = viewModel;
            this.Loaded += UserInfoControl_Loaded;
        }

        /// <summary>
        /// Uses Dispatcher.Invoke so it can be called from any thread. It opens the password panel
        /// with profile editing locked and marks the change as system-requested.
        /// </summary>
        internal void GoToChangePW()
        {
            Dispatcher.Invoke((Action)(() =>
            {
                if (viewModel != null)
                {
                    viewModel.PhoneNumber = CommonParamter.Instance.PhoneNumber ?? "";
                    isSysModifyPw = true;
                    viewModel.IsEditable = false;
                    viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPW;
                }
            }));
        }


        /// <summary>
        /// Refills every field from CommonParamter and resets to the info panel, clearing tips, SMS
        /// codes and password entries left from an earlier visit.
        /// </summary>
        internal void SetUserInfoValue()
        {
            ClearModelValue();
            viewModel.SmsCode = "";
            viewModel.SmsCode2 = "";
            viewModel.PhoneNumberNew = "";
            viewModel.SelectMode = ModifySelectModelEnum.SelectUserInfo;

            // Profile fields are editable only for a non-visitor login and only when
            // AppConstants.IsEditable allows it.
            viewModel.IsEditable = !CommonParamter.Instance.IsVisitorLogin && AppConstants.IsEditable;

            viewModel.IsSectionEditable = !AppConstants.IsSectionAuthorise;

            // Visitors see a masked id instead of the login id.
            viewModel.UserId = CommonParamter.Instance.IsVisitorLogin ? "********" : CommonParamter.Instance.LoginUserId;

            viewModel.PhoneNumber = CommonParamter.Instance.PhoneNumber ?? "";

            // The stored stage value may hold several ids separated by '|', and only the first
            // non-empty one is kept. For example, "3|4" gives "3", "|5" gives "5", and "||" gives
            // "". With no login or attribute it stays empty.
            string rkxd = string.Empty;
            if (CommonParamter.Instance.IsLogin && CommonParamter.Instance.AccToken != null && CommonParamter.Instance.AccToken.userAttribute != null && !string.IsNullOrEmpty(CommonParamter.Instance.AccToken.userAttribute.rkxd))
            {
                var tempes = CommonParamter.Instance.AccToken.userAttribute.rkxd.Split(new[] { ("|") }, StringSplitOptions.RemoveEmptyEntries);
                if (tempes == null || tempes.Length == 0)
                {
                    tempes = new string[] { "" };
                }

                rkxd = tempes[0];
            }
            //RealUserName
            viewModel.RealUserName = CommonParamter.Instance.AccToken?.userAttribute?.rname?.ToString();

            //SexMan
            viewModel.SexMan = CommonParamter.Instance.AccToken?.userAttribute?.sex?.ToString() == "2" ? true : false;
            //SexWoman
            viewModel.SexWoman = CommonParamter.Instance.AccToken?.userAttribute?.sex?.ToString() == "1" ? true : false;

            // Exactly one of the two role flags is true, taken from the login.
            viewModel.Teacher = CommonParamter.Instance.IsTeacher;
            viewModel.Student = !CommonParamter.Instance.IsTeacher;

            // The role radio buttons are always disabled here, so the role shown cannot be changed
            // on this page; BeginInvoke queues the change on the UI thread.
            Dispatcher.BeginInvoke((Action)(() => {
                rb_student.IsEnabled = false;
                rb_teacher.IsEnabled = false;
            }));

            //SchoolName
            viewModel.SchoolName = CommonParamter.Instance.IsVisitorLogin ? "********" : CommonParamter.Instance.AccToken?.userAttribute?.school?.ToString();

            // The photo is looked up as a cached file named like UserPhoto inside
            // SdkDirectory/Data/Users/<CurrentUserId>. When there is no photo, or no cached file,
            // the embedded default image is shown.
            Dispatcher.BeginInvoke((Action)(() => {
                if (!string.IsNullOrEmpty(CommonParamter.Instance.UserPhoto))
                {
                    string userPhotoPath = Path.Combine(Path.Combine(SdkConstants.SdkDirectory, "Data", "Users", CommonParamter.Instance.CurrentUserId), Path.GetFileName(CommonParamter.Instance.UserPhoto));
                    if (File.Exists(userPhotoPath))
                    {
                        viewModel.UploadPhotoLocalUrl = ImageHelper.CreateBitmapImage(userPhotoPath, null, null);
                    }
                    else
                    {
                        viewModel.UploadPhotoLocalUrl = new BitmapImage(new Uri("pack://application:,,,/miviTo;component/Resources/Images/default_photo.png", UriKind.RelativeOrAbsolute));
                    }
                }
                else
                {
                    viewModel.UploadPhotoLocalUrl = new BitmapImage(new Uri("pack://application:,,,/miviTo;component/Resources/Images/default_photo.png", UriKind.RelativeOrAbsolute));
                }
            }));

            // Invoke runs synchronously, so the combo data for the stage value (or "") is loaded
            // before this method returns.
            Dispatcher.Invoke((Action)(() => {
                viewModel.InitComboxData(rkxd, "");
            }));

            viewModel.PasswordOld = "";
            viewModel.ResetCode = "";
            viewModel.ResetCodeAgain = "";
        }

        private void UserInfoControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The radio button Tag picks the panel: "0" shows the profile, "1" the password, and "2"
        /// the phone panel with a masked number. Any other tag, or a missing tag, changes nothing.
        /// </summary>
        private void radioMyInfo_Click(object sender, RoutedEventArgs e)
        {
            var rabmodifyInof = sender as System.Windows.Controls.RadioButton;

            if (rabmodifyInof == null || rabmodifyInof.Tag == null)
            {
                return;
            }

            // Once the old number is unbound (IsBindPhone false) and the user is on the new-number
            // step, switching panels is blocked until a new number is bound.
            if (!CommonParamter.Instance.IsBindPhone && AppConstants.IsEditable && !CommonParamter.Instance.IsVisitorLogin && viewModel.SelectMode == ModifySelectModelEnum.SelectModifyPhone3)
            {
                viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone3;
                CustomMessageBox.Info("请先绑定新的手机号", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }

            string tag = rabmodifyInof.Tag.ToString();
            switch (tag)
            {
                case "0":
                    viewModel.SelectMode = ModifySelectModelEnum.SelectUserInfo;
                    break;
                case "1":
                    viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPW;
                    break;
                case "2":
                    // Shows the bound number masked, keeping the first three and the last four
                    // digits, so "13812345678" is shown as "138****5678". A missing or shorter
                    // stored number is shown as it is.
                    string storedPhone = CommonParamter.Instance.PhoneNumber ?? "";
                    viewModel.PhoneNumber = storedPhone.Length >= 11 ? string.Format("{0}****{1}", storedPhone.Substring(0, 3), storedPhone.Substring(7, 4)) : storedPhone;
                    viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Leaves the page, or refuses to leave while a new phone number still has to be bound.
        /// </summary>
        private void btn_return_Click(object sender, RoutedEventArgs e)
        {
            //修改密码
            if (isSysModifyPw)
            {
                //返回页面首页
                if (!CustomMessageBox.Question("为确保您的账号安全，建议在绑定手机号后先修改密码。是否退出修改？", "是", "否", Window.GetWindow(this), WindowStartupLocation.CenterOwner))
                {
                    return;
                }
                // Undoes the editing lock set by GoToChangePW.
                viewModel.IsEditable = true;
            }

            // Leaving is allowed with a bound phone, with editing off, or for a visitor; otherwise
            // the phone field is cleared and the user is told to bind first.
            if (CommonParamter.Instance.IsBindPhone || !AppConstants.IsEditable || CommonParamter.Instance.IsVisitorLogin)
            {
                WhenBackToMainWindowHandler?.Invoke(null, null);
            }
            else
            {
                viewModel.PhoneNumber = "";
                CustomMessageBox.Info("请先绑定新的手机号", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
            }
        }

        /// <summary>
        /// 确认更新密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModifyPWOk_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order, and the first failure sets its tip and stops, so only one
            // error message shows at a time.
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

            // Requires a digit, a letter and a non-alphanumeric character after a printable ASCII
            // run, plus at least eight characters. For example, "Abc12345!" passes, while
            // "Abcdefgh1" is rejected because it has no symbol.
            var regr = new Regex(@"
            (?=.*[0-9])                     #必须包含数字
            (?=.*[a-zA-Z])                  #必须包含小写或大写字母
            (?=([\x21-\x7e]+)[^a-zA-Z0-9])  #必须包含特殊符号
            .{8,20}                         #至少8个字符，最多20个字符
            ", RegexOptions.IgnorePatternWhitespace | RegexOptions.Singleline);

            if (!regr.IsMatch(viewModel.ResetCode))
            {
                //8–20位
                viewModel.ResetCodeTip = "新密码由8-20个字符组成，必须同时包含字母、数字、符号";
                return;
            }

            // This call runs on the UI thread. On success, UserPassword takes the new value so the
            // next change compares against it, and the system-request flag is cleared so the
            // return button stops asking.
            if (PersonalInfoBaseViewModel.UpdatePwd(viewModel.PasswordOld, viewModel.ResetCode))
            {
                UserPassword = viewModel.ResetCode;
                isSysModifyPw = false;
                CustomMessageBox.Info("密码已修改", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                viewModel.ResetCodeTip = "";
                viewModel.PasswordOld = "";
                viewModel.PasswordOldTip = "";
                viewModel.ResetCode = "";
                viewModel.ResetCodeSecondTip = "";
                viewModel.ResetCodeAgain = "";
            }
            else
            {
                // The failure reason is read from the static ErrorMsg left by the last call.
                viewModel.ResetCodeTip = PersonalInfoBaseViewModel.ErrorMsg;
            }
        }

        //修改手机号码
        private void btn_ToModifyPhone_Click(object sender, RoutedEventArgs e)
        {
            // Clears the masked number so the user must type the full bound number on the next
            // step.
            viewModel.PhoneNumber = "";
            viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone2;
        }

        /// <summary>
        /// Requests an SMS code for the bound number. The typed number must pass the format check
        /// and equal the stored number exactly.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(CommonParamter.Instance.PhoneNumber))
            {
                viewModel.PhoneNumberTip = "请输入要绑定的手机号码";
                return;
            }

            // An optional leading 0, a prefix from 13 to 19, and nine more digits. For example,
            // "13812345678" matches and "12812345678" does not.
            Regex regPhone = new Regex(@"^0?(13|14|15|16|17|18|19)[0-9]{9}$");
            if (!regPhone.IsMatch(viewModel.PhoneNumber))
            {
                viewModel.PhoneNumberTip = "请输入正确的手机号";
                return;
            }

            if (CommonParamter.Instance.PhoneNumber != viewModel.PhoneNumber)
            {
                viewModel.PhoneNumberTip = "输入的手机号不正确，请重新输入";
                return;
            }

            // This call with an empty code and "1" comes before the confirming call with the
            // entered code and "2" in btn_ModifyPhoneNext_Click. Success enables the Next button
            // and starts the btnAnimation storyboard.
            Task.Factory.StartNew(() => {
                if (PersonalInfoBaseViewModel.UnBindPhone(CommonParamter.Instance.PhoneNumber, "", "1"))
                {
                    Dispatcher.BeginInvoke((Action)(() => {
                        btn_ModifyPhoneNext.IsEnabled = true;
                        viewModel.SmsCodeTip = "";
                        ((Storyboard)Resources["btnAnimation"]).Begin();
                        viewModel.PhoneNumberTip = "";
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke((Action)(() => {
                        btn_ModifyPhoneNext.IsEnabled = false;
                        viewModel.SmsCodeTip = PersonalInfoBaseViewModel.ErrorMsg;
                    }));
                }
            });
        }

        //第一页返回
        private void btn_cancelfirst_Click(object sender, RoutedEventArgs e)
        {
            // Goes back from the code step to the first phone step, clearing the code and showing
            // the number masked again.
            viewModel.SmsCode = "";
            string storedPhone = CommonParamter.Instance.PhoneNumber ?? "";
            viewModel.PhoneNumber = storedPhone.Length >= 11 ? string.Format("{0}****{1}", storedPhone.Substring(0, 3), storedPhone.Substring(7, 4)) : storedPhone;
            viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone1;
        }

        //第二页 下一步
        private void btn_ModifyPhoneNext_Click(object sender, RoutedEventArgs e)
        {
            // Confirms the old number with its SMS code. Success leaves the user unbound and opens
            // the new-number step; failure clears both code fields.
            if (string.IsNullOrEmpty(viewModel.SmsCode))
            {
                viewModel.SmsCodeTip = "请输入验证码";
                return;
            }

            Task.Factory.StartNew(() => {
                if (PersonalInfoBaseViewModel.UnBindPhone(CommonParamter.Instance.PhoneNumber, viewModel.SmsCode, "2"))
                {
                    // Set on the worker thread. From here on, the return button and the tab switch
                    // are blocked until a new number is bound.
                    CommonParamter.Instance.IsBindPhone = false;
                    Dispatcher.BeginInvoke((Action)(() => {
                        viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone3;
                        viewModel.SmsCodeTip = "";
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke((Action)(() => {
                        viewModel.SmsCode2 = "";
                        viewModel.SmsCode = "";
                        viewModel.SmsCodeTip = PersonalInfoBaseViewModel.ErrorMsg;
                    }));
                }
            });
        }

        //获取验证码
        private void btn_GetSmsCodeNewPhone_Click(object sender, RoutedEventArgs e)
        {
            // Stale tips are cleared first so only errors from this attempt are shown.
            viewModel.SmsCodeTip2 = "";
            viewModel.PhoneNumberNewTip = "";

            if (string.IsNullOrEmpty(viewModel.PhoneNumberNew))
            {
                viewModel.PhoneNumberNewTip = "请输入要绑定的手机号码";
                return;
            }

            Regex regPhone = new Regex(@"^0?(13|14|15|16|17|18|19)[0-9]{9}$");
            if (!regPhone.IsMatch(viewModel.PhoneNumberNew))
            {
                viewModel.PhoneNumberNewTip = "请输入正确的手机号";
                return;
            }

            // Requests a code for the new number. Success enables the confirm button and starts
            // the btnAnimation2 storyboard.
            Task.Factory.StartNew(() => {
                if (PersonalInfoBaseViewModel.BindPhone(viewModel.PhoneNumberNew, "", "1"))
                {
                    Dispatcher.BeginInvoke((Action)(() => {
                        btn_ModifyPhoneNumber.IsEnabled = true;
                        viewModel.SmsCodeTip2 = "";
                        ((Storyboard)Resources["btnAnimation2"]).Begin();
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke((Action)(() => {
                        viewModel.SmsCodeTip2 = PersonalInfoBaseViewModel.ErrorMsg;
                        btn_ModifyPhoneNumber.IsEnabled = false;
                    }));
                }
            });
        }


        //确定按钮
        private void btn_ModifyPhoneNumber_Click(object sender, RoutedEventArgs e)
        {
            // The number is validated again because it may have been edited after the code was
            // requested.
            viewModel.PhoneNumberNewTip = "";
            viewModel.SmsCodeTip2 = "";

            if (string.IsNullOrEmpty(viewModel.PhoneNumberNew))
            {
                viewModel.PhoneNumberNewTip = "请输入要绑定的手机号码";
                return;
            }

            Regex regPhone = new Regex(@"^0?(13|14|15|16|17|18|19)[0-9]{9}$");
            if (!regPhone.IsMatch(viewModel.PhoneNumberNew))
            {
                viewModel.PhoneNumberNewTip = "请输入正确的手机号";
                return;
            }

            if (string.IsNullOrEmpty(viewModel.SmsCode2))
            {
                viewModel.SmsCodeTip2 = "请输入验证码";
                return;
            }

            Task.Factory.StartNew(() => {
                if (PersonalInfoBaseViewModel.BindPhone(viewModel.PhoneNumberNew, viewModel.SmsCode2, "2"))
                {
                    Dispatcher.BeginInvoke((Action)(() => {
                        // The new number becomes the stored number and is shown masked. For
                        // example, "13912345678" shows as "139****5678". Setting IsBindPhone to
                        // true lets the return button leave the page again.
                        CommonParamter.Instance.PhoneNumber = viewModel.PhoneNumberNew;
                        viewModel.PhoneNumberNew = "";

                        viewModel.PhoneNumber = string.Format("{0}****{1}", CommonParamter.Instance.PhoneNumber.Substring(0, 3), CommonParamter.Instance.PhoneNumber.Substring(7, 4));
                        CommonParamter.Instance.IsBindPhone = true;

                        viewModel.SmsCodeTip2 = "";
                        viewModel.PhoneNumberNewTip = "";
                        viewModel.SmsCodeTip = "";
                        viewModel.SmsCode = "";

                        CustomMessageBox.Info("手机号绑定成功", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                        // Returns to the phone panel after the success box is closed.
                        viewModel.SelectMode = ModifySelectModelEnum.SelectModifyPhone;
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke((Action)(() => {
                        // On failure the displayed number is cleared and the server message is
                        // shown under the code field.
                        viewModel.PhoneNumber = "";
                        viewModel.SmsCodeTip2 = PersonalInfoBaseViewModel.ErrorMsg;
                    }));
                }
            });
        }

        /// <summary>
        /// 上传照片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PhotoButton_Click(object sender, RoutedEventArgs e)
        {
            btn_ToModifyPhoto_Click(sender, e);
        }

        /// <summary>
        /// 提交用户资料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmitUserinfo_Click(object sender, RoutedEventArgs e)
        {
            // Each check stops at the first missing item with a message box, in this order: sex,
            // role, stage, subjects for teachers, then school name.
            if (!viewModel.SexWoman && !viewModel.SexMan)
            {
                CustomMessageBox.Info("请选择性别。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }

            if (!viewModel.Teacher && !viewModel.Student)
            {
                CustomMessageBox.Info("请选择身份。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }

            // A selected item with Id "-100" counts as no stage chosen.
            if (viewModel.SelectedXD == null || viewModel.SelectedXD.Id == "-100")
            {
                CustomMessageBox.Info("请选择学段。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }

            if (viewModel.Teacher)
            {
                // Subjects are required only for teachers.
                if (viewModel.XKList.Where(a => a.Selected).ToList().Count == 0)
                {
                    CustomMessageBox.Info("请选择学科。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                    return;
                }
            }

            if (string.IsNullOrEmpty(viewModel.SchoolName))
            {
                CustomMessageBox.Info("请填写学校名称。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }

            if (viewModel.SchoolName.Length > 100)
            {
                CustomMessageBox.Info("学校名称长度不超过100。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                return;
            }

            // The selected subject ids are joined with '|' and the trailing bar is removed. For
            // example, ids "2" and "5" give "2|5", and no selection gives "".
            var xkList = viewModel.XKList.Where(xk => xk.Selected);

            StringBuilder sb = new StringBuilder();
            if (xkList != null && xkList.Count() > 0)
            {
                foreach (var xk in xkList)
                {
                    sb.Append(xk.Id + "|");
                }
                sb.Remove(sb.Length - 1, 1);
            }

            // On success the shared login attributes are updated, so a later SetUserInfoValue
            // shows the new values. The photo fields change only if a photo was uploaded on this
            // page.
            Task.Factory.StartNew(() => {
                if (PersonalInfoBaseViewModel.UpdateUserInfo(viewModel.RealUserName, viewModel.SelectedXD?.Id?.ToString(), viewModel.SchoolName, viewModel.SexId.ToString(), viewModel.UserId, viewModel.TypeId, sb.ToString(), viewModel.UploadPhotoRelativeUrl))
                {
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

                    // Invoke blocks the worker until the box is closed and the update handler has
                    // run.
                    Dispatcher.Invoke((Action)(() => {
                        CustomMessageBox.Info("信息修改成功", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);

                        WhenUserinfoUpdateHandler?.Invoke(null, null);
                    }));
                }
                else
                {
                    Dispatcher.Invoke((Action)(() => {
                        CustomMessageBox.Info("信息修改失败:" + PersonalInfoBaseViewModel.ErrorMsg + "，请稍候重试。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                    }));
                }

            });
        }

        /// <summary>
        /// Lets the user pick an image, previews it, and uploads it. The uploaded path is only
        /// saved in the view model and reaches the server with the next profile submission.
        /// </summary>
        private void btn_ToModifyPhoto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var ofd = new OpenFileDialog();
                ofd.Filter = "默认|*.jpg;*.png;*.jpeg|JPG|*.jpg|PNG|*.png|JPEG|*.jpeg";
                if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                string filePath = ofd.FileName;
                var fi = new FileInfo(filePath);
                // The limit is 2*1024*1024 = 2097152 bytes, so a file of exactly 2 MiB is
                // rejected.
                if (fi.Length >= 2 * 1024 * 1024)
                {
                    CustomMessageBox.Info("选择的头像文件过大!（建议选择小于2M的头像图片）", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                    return;
                }

                // The preview is set before the upload, so it stays visible even if the upload
                // fails.
                viewModel.UploadPhotoLocalUrl = ImageHelper.CreateBitmapImage(filePath, null, null);

                // A new GUID name with the original extension, such as "<guid>.png", keeps earlier
                // uploads from being overwritten.
                string destFileName = Guid.NewGuid().ToString() + Path.GetExtension(filePath);

                string schoolId = CommonParamter.Instance.ClientId;
                string userId = CommonParamter.Instance.CurrentUserId;

                // The leading slash is stripped before the upload, so the upload receives
                // "mycloud/<ClientId>/<CurrentUserId>/photo/".
                string destDir = $"/mycloud/{schoolId}/{userId}/photo/";
                if (destDir.StartsWith("/") || destDir.StartsWith("\\"))
                {
                    destDir = destDir.Substring(1);
                }

                UpLoadHelper uploadHelper = new UpLoadHelper();
                if (uploadHelper.UploadUserPhoto(filePath, destDir, destFileName, null))
                {
                    // Path.Combine joins the directory and file name, and the leading slash is
                    // added back. For example, this gives
                    // "/mycloud/<ClientId>/<CurrentUserId>/photo/<guid>.png".
                    viewModel.UploadPhotoRelativeUrl = Path.Combine(destDir, destFileName);
                    if (!viewModel.UploadPhotoRelativeUrl.StartsWith("/"))
                    {
                        viewModel.UploadPhotoRelativeUrl = "/" + viewModel.UploadPhotoRelativeUrl;
                    }
                }
                else
                {
                    CustomMessageBox.Info("头像上传失败，请重试。", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the user sees no message for an exception.
                LogHelper.Instance.Error("上传头像失败！" + ex.ToString());
            }
        }

        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes null sender and arguments, which the photo handler does not read.
            btn_ToModifyPhoto_Click(null, null);
        }

        private void WatermarkPasswordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing a password box clears all tip texts so old errors disappear while the user
            // types.
            ClearModelValue();
        }

        /// <summary>
        /// Clears only tip texts; entered values such as passwords and codes are kept.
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
            // Leaving a password box also clears the tips.
            ClearModelValue();
        }

        private void WatermarkComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
    }
}
