/*
 * Code-behind for a login control that moves the user between panels for login, account
 * activation, phone binding, password recovery and registration by switching visibility properties
 * on the LoginViewModel found in DataContext. Each button handler checks its input, awaits a
 * view-model call, logs any exception and stops, then reports through tip properties or a message
 * box. Results reach the owner only through the three callback fields, and handlers invoke them in
 * different orders. A school-selection browser window is built once the control loads, hidden
 * until requested, and hidden again by SelectSchoolCallback. Password recovery checks against an
 * image code kept in CurValidCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using SELMELIO.Cef.Utils;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Web;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System.Text.RegularExpressions;
using SELMELIO.ZalreMex.Enums;
using WebBrowser = SELMELIO.ZalreMex.Web.WebBrowser;

namespace SELMELIO.ZalreMex.View.UserControls
{
	/// <summary>
	/// LoginControl.xaml 的交互逻辑
	/// </summary>
	public partial class LoginControl : UserControl
	{
		/// <summary>
		/// Invoked with the view model and this control after a successful login, activation or
		/// phone binding, and also when binding is skipped.
		/// </summary>
		public LoginSuccess LoginSuccessCallBack;
		/// <summary>
		/// Receives the bound phone number, only after binding succeeds and after the other two
		/// callbacks have run.
		/// </summary>
		public BindingPhone BindingPhoneCallBack;
		/// <summary>
		/// Invoked whenever the login flow ends, including return and logout, before the main
		/// window is checked.
		/// </summary>
		public ExitLogin ExitLoginCallBack;
		/// <summary>
		/// School-selection window, created once the control loads and reused by hiding it rather
		/// than closing it.
		/// </summary>
		private WebBrowser mSchoolSelectedWebBrowser;
		/// <summary>
		/// Reset to none by the return button and passed to the main window for navigation.
		/// </summary>
		public MainMenuEnums mainmenuenus = MainMenuEnums.none;
		/// <summary>
		/// Holds whatever flag UrlNavigateErrorCallBack last received; when true, btnSchool_Click
		/// loads the page again before showing the window.
		/// </summary>
		private bool urlloadederror = false; 
		public LoginControl()
		{
			InitializeComponent();
			Loaded += LoginControl_Loaded;
		}

		private void LoginControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Showing and then at once hiding the window creates it ahead of time, so
			// btnSchool_Click only has to make it visible.
			string url = ConfigHelper.WebServerUrl + Common.webinfo.selectschool;
			mSchoolSelectedWebBrowser = new WebBrowser(url)
			{
				UrlNavigateErrorCallBack = UrlNavigateErrorCallBack,
				WindowStyle = WindowStyle.None,
				Width = 604,
				Height = 450,
				Owner = Application.Current.MainWindow,
				ResizeMode = ResizeMode.NoResize,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			mSchoolSelectedWebBrowser.Show();
			mSchoolSelectedWebBrowser.Visibility = Visibility.Hidden;
		}
		private void UrlNavigateErrorCallBack(bool loaded)
		{
			urlloadederror = loaded;
		}

		/// <summary>
		/// Enter in the password box submits the form; marking it handled keeps the key from
		/// reaching other handlers. KeyEventArgs derives from RoutedEventArgs, so it can be passed
		/// to btnLogin_Click as it stands.
		/// </summary>
		private void WatermarkPasswordBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.Enter)
			{
				e.Handled = true;
				btnLogin_Click(sender, e);
			}
		}

		/// <summary>
		/// Enter in the text box moves focus to the next element, as Tab would, without submitting.
		/// </summary>
		private void WatermarkTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			try
			{
				if (e.Key == System.Windows.Input.Key.Enter)
				{
					var keyboardFocus = System.Windows.Input.Keyboard.FocusedElement as UIElement;
					var tRequest = new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);
					if (keyboardFocus != null) keyboardFocus.MoveFocus(tRequest);
					e.Handled = true;
				}
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
			}
		}

		private void btnReturn_Click(object sender, RoutedEventArgs e)
		{
			ExitLoginCallBack?.Invoke();
			var mainWin = Application.Current.MainWindow as MainWindow;
            if (mainWin != null)
            {
                mainmenuenus = MainMenuEnums.none;
                mainWin.ClientNavigateTo(mainmenuenus);
            }
			// The tracking event is recorded even when the main window is not a MainWindow.
			TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = Common.LogTrackExtension.Logout_Skip, Passive = PassiveEnums._0.ToString(), FromPos = Common.LogTrackExtension.Logout_Retreat });
		}

		private async void btnLogin_Click(object sender, RoutedEventArgs e)
		{
			// Only the first empty field gets a tip: a missing user id stops the check before the
			// password is looked at.
			if (!(DataContext is LoginViewModel loginViewModel))
				return;
			if (string.IsNullOrEmpty(loginViewModel.UserId))
			{
				loginViewModel.UserIdTips = Common.webinfo.inputuserid;
				return;
			}
			if (string.IsNullOrEmpty(loginViewModel.Password))
			{
				loginViewModel.PasswordTips = Common.webinfo.inputcode;
				return;
			}

			TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = Common.LogTrackExtension.Login_Click, Passive = PassiveEnums._0.ToString(), FromPos = Common.LogTrackExtension.Page_Login });
			UserModel result;
			try
			{
				result = await loginViewModel.GetUserInfoAsync();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
				return;
			}
			// These compare the server's message text exactly; any other wording falls through to
			// the status checks. The null-conditional lets a null result reach the server-busy
			// message below.
			if (result?.Msg == "用户名不正确，请确认输入是否正确!")
			{
				loginViewModel.UserIdTips = Common.webinfo.inputerror;
				return;
			}
			if (result?.Msg == "密码不正确!")
			{
				loginViewModel.PasswordTips = Common.webinfo.passworderror;
				return;
			}
			if (result == null || string.IsNullOrEmpty(result.Status))
			{
				CustomMessageBox.Info(Common.webinfo.serverbusynow, Common.webinfo.warning);
				return;
			}
			// UserInfo is stored before branching on status; any status other than those handled
			// below leaves every panel as it is.
			loginViewModel.UserInfo = result;
			if (result.Status == "200")
			{
				// Unlike activation, a plain login runs the exit callback before the success
				// callback.
				ExitLoginCallBack?.Invoke();
				LoginSuccessCallBack?.Invoke(loginViewModel, this);
			}

			if (result.Status == "302" || result.Status == "305")
			{
				// The registered name is kept in the shared parameters for later use; the
				// activation panel replaces the login panel.
				CommonParamter.Instance.LoginUserName = loginViewModel.UserInfo.RegName;
				loginViewModel.LoginVisibility = Visibility.Hidden;
				loginViewModel.UserActivateVisibility = Visibility.Visible;
			}
            if (result.Status == "304")
            {
                loginViewModel.LoginVisibility = Visibility.Hidden;
                loginViewModel.PhoneBindingVisibility = Visibility.Visible;
            }
		}

		private void PhotoButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// A DataContext that is not a LoginViewModel throws here, and the catch below logs
				// it.
				var loginViewModel = (LoginViewModel)DataContext;

				var reducedImage = new ReducedImage();
				string fullName = reducedImage.GetReducedImageFullName();

				if (string.IsNullOrEmpty(fullName))
				{
					return;
				}

				loginViewModel.UploadPhotoLocalUrl = fullName;

				//图片不能大于2M
				var fileInfo = new FileInfo(loginViewModel.UploadPhotoLocalUrl);
				// The limit is 1024*1024*2 = 2,097,152 bytes; a file of exactly that size is
				// rejected too, and the chosen path is cleared.
				if (fileInfo.Length >= 1024 * 1024 * 2)
				{
					CustomMessageBox.Info(Common.webinfo.pictureistoolarge, Common.webinfo.warning);
					loginViewModel.UploadPhotoLocalUrl = "";
					return;
				}

				// A new GUID plus the original extension, such as ".jpg", keeps upload names from
				// colliding.
				string uploadFileName = Guid.NewGuid().ToString() + fileInfo.Extension;
				string orgId = "RESERVE";
				string userId = string.Empty;

				if (!string.IsNullOrEmpty(loginViewModel.UserInfo.OrgIDs))
				{
					// Backslashes become slashes and one leading slash is removed, so "\12\34"
					// becomes "/12/34" and then "12/34". With no OrgIDs the folder is "RESERVE".
					orgId = loginViewModel.UserInfo.OrgIDs.Replace(@"\", @"/");
					if (orgId.StartsWith(@"/"))
					{
						orgId = orgId.Substring(1);
					}
				}

				if (!string.IsNullOrEmpty(loginViewModel.UserInfo.UserId))
				{
					userId = loginViewModel.UserInfo.UserId;
				}
				// With orgId "12/34" and userId "u1" this gives
				// "v55/upload/scanstudent/12/34/u1/plat/"; an empty userId leaves a double slash.
				string serverPath = @"v55/upload/scanstudent/" + orgId + @"/" + userId + @"/plat/";
				if (serverPath.StartsWith("/") || serverPath.StartsWith("~"))
				{
					serverPath = serverPath.Substring(1);
				}
				var helper = new UpLoadHelper();
				var result = helper.UploadUserPhotoActivity(fileInfo.FullName, serverPath, uploadFileName, loginViewModel.UserInfo.DeviceBean);

				if (result)
				{
					// serverPath already ends in "/", so Path.Combine adds no separator; a leading
					// "/" is then added, giving "/v55/.../plat/<guid>.jpg". A failed upload leaves
					// the earlier relative URL in place.
					loginViewModel.UploadPhotoRelativeUrl = Path.Combine(serverPath, uploadFileName);
					if (!loginViewModel.UploadPhotoRelativeUrl.StartsWith(@"/"))
					{
						loginViewModel.UploadPhotoRelativeUrl = @"/" + loginViewModel.UploadPhotoRelativeUrl;
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(@"PhotoButton_Click:" + ex.ToString());
			}
		}

		private void btnNext_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			var loginViewModel = (LoginViewModel)DataContext;

			if (string.IsNullOrEmpty(loginViewModel.UserName))
			{
				CustomMessageBox.Info(Common.webinfo.inputusername, Common.webinfo.warning);
				return;
			}

			// The name becomes part of a resource path, so each of these seven characters is
			// refused.
			if (loginViewModel.UserName.Contains(@"/")
				|| loginViewModel.UserName.Contains(@":")
				|| loginViewModel.UserName.Contains(@"*")
				|| loginViewModel.UserName.Contains(@"?")
				|| loginViewModel.UserName.Contains(@"!")
				|| loginViewModel.UserName.Contains(@".")
				|| loginViewModel.UserName.Contains(@"|"))
			{
				CustomMessageBox.Info(@"姓名不能包含https: /\:*?!.|等资源路径中的特殊字符，请修改后再注册！", Common.webinfo.warning);
				return;
			}

			if (string.IsNullOrEmpty(loginViewModel.SchoolName))
			{
				CustomMessageBox.Info(Common.webinfo.inputschooleandgrade, Common.webinfo.warning);
				return;
			}

			// Students need a grade, and teachers need both an XD selection and at least one
			// selected XK item.
			if (loginViewModel.Student && loginViewModel.SelectedGrade == null)
			{
				CustomMessageBox.Info(Common.webinfo.userstudentselectgrade, Common.webinfo.warning);
				return;
			}

			if (loginViewModel.Teacher)
			{
				if (loginViewModel.SelectedXD == null)
				{
					CustomMessageBox.Info(Common.webinfo.userteacherselectgrade, Common.webinfo.warning);
					return;
				}

				if (loginViewModel.XKList.Where(x => x.Selected).ToList().Count == 0)
				{
					CustomMessageBox.Info(@"请选择学科，且为选择学科为必选项！", Common.webinfo.warning);
					return;
				}
			}

			// Passing every check only shows the confirmation panel; the server is contacted
			// later, in btnok_Click.
			loginViewModel.WarningVisibility = Visibility.Visible;

			TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = Common.LogTrackExtension.Registe_Continue, Passive = PassiveEnums._0.ToString(), FromPos = Common.LogTrackExtension.Page_Registe });
		}

		private async void btnok_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;

			var loginViewModel = (LoginViewModel)DataContext;
			UserActivateModel result;
			try
			{
				result = await loginViewModel.UpdateUserInfoAsync();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
				return;
			}

			// Result 110 is the only branch that goes forward. If the returned user already has a
			// phone, the flow ends with success then exit; otherwise it moves to the phone-binding
			// panel.
			if (result.Result == 110)
			{
				loginViewModel.UserInfo = result.UserModelResult;
				if (!string.IsNullOrEmpty(result.UserModelResult.Phone))
				{
					LoginSuccessCallBack?.Invoke(loginViewModel, this);
					ExitLoginCallBack?.Invoke();
				}
				else
				{
					loginViewModel.WarningVisibility = Visibility.Hidden;
					loginViewModel.UserActivateVisibility = Visibility.Hidden;
					loginViewModel.PhoneBindingVisibility = Visibility.Visible;
				}
			}
			else
			{
				CustomMessageBox.Info(Common.webinfo.activitefailure, Common.webinfo.warning);
			}
		}

		private void btnBack_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			// Clearing the browser cookies before returning to the login panel drops the session
			// started by the earlier login.
			CookieHelper.DeleteCefCookies();
			CookieHelper.RefreshCookies();

			var loginViewModel = (LoginViewModel)DataContext;
			loginViewModel.WarningVisibility = Visibility.Hidden;
			loginViewModel.UserActivateVisibility = Visibility.Hidden;
			loginViewModel.LoginVisibility = Visibility.Visible;
		}

		private void btncancel_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			var loginViewModel = (LoginViewModel)DataContext;

			// Hides only the confirmation panel, leaving the activation form and its input as they
			// were.
			loginViewModel.WarningVisibility = Visibility.Hidden;
		}

		private async void btnGetCode_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			var loginViewModel = (LoginViewModel)DataContext;
			if (string.IsNullOrEmpty(loginViewModel.PhoneNumber))
			{
				loginViewModel.PhoneNumberTip = "手机号不能为空";
				e.Handled = true;
				return;
			}

			// Requires exactly 11 digits beginning with 1: "13800000000" matches, while a 10-digit
			// number or one starting with 2 does not.
			if (!Regex.IsMatch(loginViewModel.PhoneNumber, @"^1\d{10}$"))
			{
				loginViewModel.PhoneNumberTip = "手机号格式不正确";
				e.Handled = true;
				return;
			}

			List<UserGetVerificationCodeModel> result;
			try
			{
				result = await loginViewModel.GetPhoneCodeAsync();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
				return;
			}

			// Only the first entry of the returned list is read. Mark 1 clears the tip, enables
			// submit and starts the "GetCodeClick" storyboard from the control's resources; any
			// other mark shows the server message and disables submit.
			if (result[0].Mark == 1)
			{
				loginViewModel.PhoneNumberTip = "";
				btnSubmit.IsEnabled = true;
				(Resources["GetCodeClick"] as System.Windows.Media.Animation.Storyboard).Begin();
				return;
			}

			loginViewModel.PhoneNumberTip = result[0].Message;
			btnSubmit.IsEnabled = false;
			e.Handled = true;
		}

		private async void btnSubmit_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			var loginViewModel = (LoginViewModel)DataContext;
			if (string.IsNullOrEmpty(loginViewModel.PhoneNumber))
			{
				loginViewModel.PhoneNumberTip = "手机号不能为空";
				return;
			}
			if (!Regex.IsMatch(loginViewModel.PhoneNumber, @"^1\d{10}$"))
			{
				loginViewModel.PhoneNumberTip = "手机号格式不正确";
				return;
			}
			if (string.IsNullOrEmpty(loginViewModel.Code))
			{
				loginViewModel.CodeTip = "验证码不能为空";
				return;
			}
			UserBindingPhoneModel result;
			try
			{
				result = await loginViewModel.BindingPhoneNubmerAsync();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
				return;
			}
			// On 110 the three callbacks run in the order exit, success, then binding with the
			// number just verified.
			if (result.Result == 110)
			{
				CustomMessageBox.Info(Common.webinfo.registerysuccess, Common.webinfo.warning);
				ExitLoginCallBack?.Invoke();
				LoginSuccessCallBack?.Invoke(loginViewModel, this);
				BindingPhoneCallBack?.Invoke(loginViewModel.PhoneNumber);
			}
			else
			{
				CustomMessageBox.Info(Common.webinfo.activitefailure, Common.webinfo.warning);
			}
		}

		/// <summary>
		/// Skips phone binding and finishes login straight away; the cast throws if DataContext is
		/// not a LoginViewModel.
		/// </summary>
		private void btnPass_Click(object sender, RoutedEventArgs e)
		{
			var loginViewModel = (LoginViewModel)DataContext;
			LoginSuccessCallBack?.Invoke(loginViewModel, this);
			ExitLoginCallBack?.Invoke();
		}

		private async void btnGetBackNext_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			var loginViewModel = (LoginViewModel)DataContext;
			if (string.IsNullOrEmpty(loginViewModel.GetBackId))
			{
				loginViewModel.GetBackIdTip = Common.webinfo.userissnull;
				return;
			}
			if (string.IsNullOrEmpty(loginViewModel.TestCode))
			{
				loginViewModel.TestCodeTip = "验证码不能为空";
				return;
			}
			// String inequality here is ordinal, so case must match the image code. A wrong entry
			// replaces the image, so the next try needs the new code.
			if (loginViewModel.TestCode != loginViewModel.CurValidCode)
			{
				loginViewModel.TestCodeTip = Common.webinfo.validcodeerror;
				GetValidCode();
				return;
			}
			UserGetBackCodeModel result;
			try
			{
				// The waiting overlay is shown for the call and hidden again on each way out:
				// exception, success or failure.
				waitingregion.Visibility = Visibility.Visible;
				result = await loginViewModel.GetBackCodeAsync();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
				waitingregion.Visibility = Visibility.Hidden;
				return;
			}
			if (result.ErrorNumber == "200")
			{
				waitingregion.Visibility = Visibility.Hidden;
				loginViewModel.GetTestCodeVisibility = Visibility.Hidden;
				loginViewModel.ResetVisibility = Visibility.Visible;
				// On "200" the message holds four '&'-separated parts in a fixed order; "a&b&c&d"
				// sets ResetUserID "a", ResetRandomCode "b", ResetPhone "c" and SendMessageTip
				// "d", which btnFinish_Click needs later.
				loginViewModel.ResetUserID = result.Message.Split('&')[0];
				loginViewModel.ResetRandomCode = result.Message.Split('&')[1];
				loginViewModel.ResetPhone = result.Message.Split('&')[2];
				loginViewModel.SendMessageTip = result.Message.Split('&')[3];
			}
			else
			{
				waitingregion.Visibility = Visibility.Hidden;
				loginViewModel.GetBackIdTip = result.Message;
			}
		}

		private void btnBack1_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			var loginViewModel = (LoginViewModel)DataContext;
			loginViewModel.LoginVisibility = Visibility.Visible;
			loginViewModel.GetTestCodeVisibility = Visibility.Hidden;
			// Clearing the inputs and tips means the recovery panel opens empty next time.
			loginViewModel.GetBackId = null;
			loginViewModel.GetBackIdTip = null;
			loginViewModel.TestCode = null;
			loginViewModel.TestCodeTip = null;
		}

		private void btnExit_Click(object sender, RoutedEventArgs e)
		{
			// The exit callback runs before the main window is checked, so owners are told even if
			// the rest of logout is skipped.
			ExitLoginCallBack?.Invoke();
			var mainWindow = Application.Current.MainWindow as MainWindow;
			if (mainWindow == null)
				return;

			mainWindow.mLoginOper.SetMainTitleUser(string.Empty, Common.webinfo.notshowuser);

			CookieHelper.DeleteCefCookies();
			CookieHelper.RefreshCookies();
			CommonParamter.Instance.IsLogin = false;
			mainWindow.ClientNavigateTo(MainMenuEnums.none);
			// The login file is deleted and then rewritten with the logout value and false, so the
			// saved state shows the user as logged out.
			mainWindow.mLoginOper.DeleteLoginFile();
			mainWindow.mLoginOper.SaveLoginInfo(CommonParamter.Instance.LoginUserName, Common.webinfo.loginoutvalue, false);
			mainWindow.ucTeacherTitle.SetBtnsVisibleByLoginState(false);
		}

		private void btnForget_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			var loginViewModel = (LoginViewModel)DataContext;
			// A fresh image code is made before the recovery panel is shown, so its image and
			// CurValidCode are ready at once.
			GetValidCode();
			loginViewModel.LoginVisibility = Visibility.Hidden;
			loginViewModel.GetTestCodeVisibility = Visibility.Visible;

			TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = Common.LogTrackExtension.Forget_password, Passive = PassiveEnums._0.ToString(), FromPos = Common.LogTrackExtension.Page_Login });
		}

		private void imageValidCode_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			GetValidCode();
		}

		private void GetValidCode()
		{
			// Four characters drawn from digits, upper-case and lower-case letters. The image goes
			// to imageValidCode and the text to CurValidCode, which btnGetBackNext_Click compares
			// against.
			var validCodeHelper = new ValidCodeHelper(4, ValidCodeHelper.CodeType.Number_UpperCharEn_LowerChatEn);
			imageValidCode.Source = System.Windows.Media.Imaging.BitmapFrame.Create(validCodeHelper.CreateCheckCodeImage());
			var loginViewModel = (LoginViewModel)DataContext;
			loginViewModel.CurValidCode = validCodeHelper.CheckCode;
		}

		private void btnBack2_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			var loginViewModel = (LoginViewModel)DataContext;
			// Steps back from reset to the code panel, clearing reset input and tips but keeping
			// ResetUserID, ResetRandomCode and ResetPhone.
			loginViewModel.GetTestCodeVisibility = Visibility.Visible;
			loginViewModel.ResetVisibility = Visibility.Hidden;
			loginViewModel.SendMessageTip = null;
			loginViewModel.VerificationCode = null;
			loginViewModel.VerificationCodeTip = null;
			loginViewModel.ResetCode = null;
			loginViewModel.ResetCodeTip = null;
		}

		private async void btnFinish_Click(object sender, RoutedEventArgs e)
		{
			if (!(DataContext is LoginViewModel))
				return;
			var loginViewModel = (LoginViewModel)DataContext;
			if (string.IsNullOrEmpty(loginViewModel.VerificationCode))
			{
				loginViewModel.VerificationCodeTip = Common.webinfo.inputvalidcode;
				return;
			}
			if (string.IsNullOrEmpty(loginViewModel.ResetCode))
			{
				loginViewModel.ResetCodeTip = Common.webinfo.inputcreatcode;
				return;
			}
			// Returns without any message when the values from the previous recovery step are
			// missing.
			if (string.IsNullOrEmpty(loginViewModel.ResetUserID) || string.IsNullOrEmpty(loginViewModel.ResetRandomCode) || string.IsNullOrEmpty(loginViewModel.ResetPhone)) return;
			string result;
			try
			{
				result = await loginViewModel.ResetCodeAsync();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
				return;
			}
			// The result is a string, so it is compared with "110"; success returns to the login
			// panel.
			if (result == "110")
			{
				CustomMessageBox.Info(Common.webinfo.resetpasswordsuccess, Common.webinfo.warning);
				loginViewModel.LoginVisibility = Visibility.Visible;
				loginViewModel.ResetVisibility = Visibility.Hidden;
			}
			else
			{
				CustomMessageBox.Info(Common.webinfo.resetpasswordfaile, Common.webinfo.warning);
			}
		}

		private void btnRegister_Click(object sender, RoutedEventArgs e)
		{
			// The registration control's code is generated before it becomes visible.
			regsiterControl.GetValidCode();
			regsiterControl.Visibility = Visibility.Visible;
		}

		private void btnSchool_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var url = ConfigHelper.WebServerUrl + Common.webinfo.selectschool;
				if (urlloadederror)
				{
					mSchoolSelectedWebBrowser.NavigateTo(url);
				}
				// Activate brings the already created window forward before it is made visible.
				mSchoolSelectedWebBrowser.Activate();
				mSchoolSelectedWebBrowser.Visibility = Visibility.Visible;
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
			}
		}

		public void SelectSchoolCallback(string orgIds, string schoolId, string schoolName, string exit)
		{
			try
			{
				// "yes" only hides the window and leaves the school fields unchanged; if any of
				// the three values is empty, nothing happens and the window stays visible.
				if (exit == "yes")
				{
					HandleCefWindow();
					return;
				}

				if (string.IsNullOrEmpty(orgIds) || string.IsNullOrEmpty(schoolId) || string.IsNullOrEmpty(schoolName))
				{
					return;
				}

				if (!(DataContext is LoginViewModel))
					return;

				var loginViewModel = (LoginViewModel)DataContext;
				loginViewModel.OrgIds = orgIds;
				loginViewModel.SchoolId = schoolId;
				loginViewModel.SchoolName = schoolName;
				HandleCefWindow();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex);
			}
		}

		private void HandleCefWindow()
		{
			// BeginInvoke queues the hide on the control's dispatcher thread, whichever thread
			// calls in; hiding instead of closing lets btnSchool_Click show the same window again.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (mSchoolSelectedWebBrowser != null)
				{
					this.mSchoolSelectedWebBrowser.Visibility = System.Windows.Visibility.Hidden;
				}
			}));
		}
	}
}
