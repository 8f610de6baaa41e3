/*
 * Runs the student client's login window, which has three entry routes: account and password with
 * an image captcha, phone number with an SMS code, and QR code scanning over a WebSocket. The scan
 * and phone routes end by handing a server token to LoginAsync. LoginAsync does its network calls
 * on a background task, stores the account in GlobalData.User and asks FurtherLogin whether the
 * account may enter. It then signs into DigiSDKContext and swaps the login window for the main
 * window. Message hub handlers are registered around modal web windows so the pages inside them
 * can report back, and socket or timer callbacks marshal image updates through the application
 * dispatcher.
 */
using DigiBook.SDK.Context;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Student.BusinessContext;
using Student.Dialog;
using Student.Entity;
using MyMessageHub;
using Student.Util;
using Student.Util.HttpEngine;
using System.Configuration;
using System;
using WeldeRo;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WebSocket4Net;
using System.Timers;
using DigiBook.DataTrack;
using DigiBook.Entity.DataTrack;
using System.Text;
using Account = Util.Http.Entity.Account;
using FrameWindow = Rostrum.Controls.FrameWindow;

namespace Student
{
	/// <summary>
	/// Derives from the MvvmLight ViewModelBase so that every setter below can call
	/// RaisePropertyChanged for the bound view.
	/// </summary>
	public class LoginViewModel : ViewModelBase
	{
		#region 视图模型声明
		/// <summary>
		/// 账号密码登录对象
		/// </summary>
		public LoginUser loginUser { get; set; } = new LoginUser();

		/// <summary>
		/// 手机验证码登录对象
		/// </summary>
		public LoginUser_Phone loginUserPhone { get; set; } = new LoginUser_Phone();

		/// <summary>
		/// Backing value for ErrQrCodeOpacity: 1 shows the QR area at full strength, and
		/// refreshQRCode sets 0.1 to dim the failure image while the error button is shown.
		/// </summary>
		public double _ErrQrCodeOpacity = 1;

		/// <summary>
		/// 二维码登录错误提示按钮
		/// </summary>
		public bool _ErrCodeBtnVisible;

		/// <summary>
		/// 二维码登录插件
		/// </summary>
		private WebSocket ws;

		private DispatcherTimer RefreshQRCodeTimer = new DispatcherTimer();

		/// <summary>
		/// A three-second check armed when the socket opens or a refresh is requested. Its tick
		/// stops it again, so it behaves as a one-shot, and QRCodeTimeOutCycle then decides whether
		/// to show the failure state.
		/// </summary>
		public DispatcherTimer QRCodeTimeOutTimer = new DispatcherTimer();

		/// <summary>
		/// 定时器
		/// </summary>
		private System.Threading.Timer DisposeQRCodeTimer;

		/// <summary>
		/// 二维码登录模式（微信or扣扣）
		/// </summary>
		private QRCodeMode qRCodeMode;
		#endregion

		#region 帐号密码登录

		/// <summary>
		/// Starts a captcha fetch, installs the HTTP interceptor, fills the saved-account list and
		/// wires the QR timeout timer. The CheckUpdate and ForgetPWD hub handlers registered here
		/// are not unregistered anywhere in this class.
		/// </summary>
		public LoginViewModel()
		{
			//刷新验证码
			RefreshVerifyCode();

			//设置HttpEngine全局拦截
			StudentContext.SetHttpInterceptor();
			//获取登陆历史账号
			GetRecordedUserInfo();
			//初始化二维码刷新计时器
			this.QRCodeTimeOutTimer.Interval = new TimeSpan(0, 0, 0, 3);
			// A DispatcherTimer ticks on the dispatcher of the thread that created it, so the
			// handler can set bound properties directly.
			this.QRCodeTimeOutTimer.Tick += new EventHandler(QRCodeTimeOutCycle);

			MyMessageHub.MessageHub.Register("CheckUpdate", CheckUpdate);
			MyMessageHub.MessageHub.Register("ForgetPWD", ForgetPWD);
		}

		/// <summary>
		/// Read by FurtherLogin as the rejection text; null or empty falls back to the default
		/// wrong-credentials message. The m_Msg local in the QR success handler is a separate
		/// variable and does not set this field.
		/// </summary>
		string m_Msg;

		/// <summary>
		/// 获取登录历史列表和登录按钮可视化
		/// </summary>
		private void GetRecordedUserInfo()
		{
			// AccountUtils.Load fills GlobalData.UserLogs. Each saved entry becomes a list item
			// that shows only the user name; passwords stay in GlobalData.UserLogs and are read
			// when an entry is picked.
			AccountUtils.Load();
			if (GlobalData.UserLogs != null && GlobalData.UserLogs.Count > 0)
			{
				foreach (var temp in GlobalData.UserLogs)
				{
					DisplayUserLogs.Add(new UcListComboBoxItem
					{
						Name = temp.UserName,
					});
				}
			}
			// The history button appears once at least one entry was added; RemoveUserList hides
			// it again when the list empties.
			if (DisplayUserLogs.Count > 0)
			{
				BtnOpenUserListVisible = true;
			}
		}

		/// <summary>
		/// 用户信息修改完毕会发出通知，收到通知后走登录程序
		/// </summary>
		/// <returns></returns>
		bool AfterCompleteUserInfo(params object[] i)
		{
			// Hub handler registered only while the info-completion window is open. "0" means the
			// info was saved without a password change, so login resumes with bFirstLogin false
			// and the profile is re-queried. "1" means the password changed, so the typed password
			// is cleared, a new captcha is fetched and the login window is shown again. Any
			// non-empty call closes InfoModifiedWindow, and the handler returns true in every
			// case.
			if (i.Length > 0)
			{
				switch (i[0].ToString())
				{
					case "0":
						AppViewModel.SaveLog("收到信息修改完毕通知：未修改密码");
						// With bFirstLogin false, LoginAsync skips credential login and refreshes
						// GlobalData.User by its Uuid, keeping the token and password it already
						// held.
						LoginAsync(false, "");
						break;

					case "1":
						//登录成功后修改了密码，需要重新输入密码
						AppViewModel.SaveLog("收到信息修改完毕通知");
						loginUser.PassWord = "";
						RefreshVerifyCode();
						ErrInfo = "请重新登录";
						System.Windows.Application.Current.MainWindow.Show();
						break;
					default:
						break;
				}
				//关闭完善信息窗口
				InfoModifiedWindow.Close();
			}
			return true;
		}

		/// <summary>
		/// An empty ThirdPartLoginToken means account and password login; a non-empty one comes
		/// from the QR or phone route and skips straight to the profile lookup. Being async void,
		/// it cannot be awaited and catches its own exceptions. IsBusy is raised for the whole run
		/// and cleared in finally.
		/// </summary>
		public async void LoginAsync(bool bFirstLogin = true, string ThirdPartLoginToken = "")
		{
			ErrInfo = string.Empty;
			string token = string.Empty;
			try
			{
				AppViewModel.Main.IsBusy = true;
				// The lambda runs on a thread-pool thread. It writes the captured outer isSucc as
				// scratch space, but the value that counts is what the lambda returns, which then
				// overwrites it.
				bool isSucc = await Task.Run<bool>(() =>
				{
					string msg;
					if (bFirstLogin)
					{
						// Sends the user name, password, typed captcha and the captcha id stored
						// by RefreshVerifyCode. On failure it shows the server message and fetches
						// a fresh captcha.
						if (string.IsNullOrEmpty(ThirdPartLoginToken))
						{
							//登录
							isSucc = HttpEngine.loginApi.Login(loginUser.UserName, loginUser.PassWord, loginUser.TxtCode, loginUser.VerifyCodeID, out token, out msg);
							if (!isSucc)
							{
								ErrInfo = msg;
								RefreshVerifyCode();
								return false;
							}
						}
                        else
							token = ThirdPartLoginToken;

						//获取登录用户信息
						isSucc = HttpEngine.loginApi.GetLoginInfo(token, out StudentAccount account, out msg);
						// Both token sources converge on this profile lookup by token. Its failure
						// is handled the same way as a failed credential login.
						if (!isSucc)
						{
							ErrInfo = msg;
							RefreshVerifyCode();
							return false;
						}

						string gotAccountObject = JsonConvert.SerializeObject(account);

						//插入登录用户信息
						GlobalData.User = account;


					}
					else if (GlobalData.User != null)
					{
						// Refresh path used after the info-completion page: the new account object
						// replaces GlobalData.User, but the token and password are copied over
						// from the old one.
						isSucc = new AuthApi().QueryUserInfo(GlobalData.User.Uuid, out StudentAccount account, out msg);
						if (isSucc)
						{
							string _token = GlobalData.User.Token;
							string _password = GlobalData.User.Password;

							GlobalData.User = account;
							GlobalData.User.Token = _token;
							GlobalData.User.Password = _password;
						}
					}
					else
					{
						// Reached when no first login is requested and no user is held yet, so
						// there is nothing to refresh.
						ErrInfo = "登录失败，请重新输入帐号密码。";
						return false;
					}

					//保存账号
					if (!string.IsNullOrEmpty(loginUser.UserName?.Trim()))
					{
						// The trimmed user name becomes GlobalData.UserID only in account mode
						// with Remember checked, never for scan login.
						if (loginUser.IsRemember && !IsScanLogin && IsAccountLogin)
						{
							GlobalData.UserID = loginUser.UserName.Trim();
						}
					}

					// FurtherLogin flags the current role or opens the info-completion page. When
					// it returns false after a third-party token, a new captcha is also fetched.
					if (FurtherLogin(ThirdPartLoginToken))
					{
						//登录
						Account account = ReflectionHelper<Account>.CloneItem(GlobalData.User);
						// Relies on FurtherLogin having flagged one UserAuth as current. The first
						// flagged entry supplies both the role id and the curriculum name for the
						// SDK account.
						account.UserRole = GlobalData.User.UserAuths.Find((UserAuth ua) => { return ua.IsCurrentRole; }).RoleId;
						account.Subject = GlobalData.User.UserAuths.Find((UserAuth ua) => { return ua.IsCurrentRole; }).CurriName;

						DigiSDKContext.InternalLogin(account);
						// The tracking key is a 16-digit local timestamp running from year down to
						// hundredths of a second.
						TrackService.SingleTon.TrackDataOnce<RecOpenApp>(new RecOpenApp(), DateTime.Now.ToString("yyyyMMddHHmmssff"));//加入统计客户端启动处理

						// Keeps a reference to the signed-in account on this view model.
						this.account = GlobalData.User;
					}
					else
					{
						if (!string.IsNullOrEmpty(ThirdPartLoginToken))
							RefreshVerifyCode();

						return false;
					}
					return true;
				});

				// When LoginAsync is started from the UI thread, the code after the await resumes
				// there, so the windows below can be created and shown.
				if (isSucc)
				{
					// UserType 5 is the same value that lets FurtherLogin skip role checks; here
					// it marks the SDK session as a test login.
					if (GlobalData.User.UserType == 5)
						DigiSDKContext.IsTestLogin = true;

					//记住密码/不记住密码
					if (!loginUser.IsRemember)
					{
						// Clearing the password before AccountUtils.Update stores a non-remembered
						// account with an empty password. The history list later reads an empty
						// password as Remember off.
						loginUser.PassWord = "";
					}
					if (!IsScanLogin && IsAccountLogin)
					{
						// Login history is written only for account-and-password mode, not for
						// scan or phone logins.
						AccountUtils.Update(loginUser.UserName.Trim(), loginUser.PassWord, token);
					}
					// An existing main window is reused rather than recreated.
					if (AppViewModel.mainWindow == null)
					{
						AppViewModel.mainWindow = new MainWindow();
					}
					AppViewModel.mainWindow.Show();
					AppViewModel.loginWindow.Close();
					// Making the main window the application MainWindow means later Hide and Show
					// calls on App.Current.MainWindow act on it.
					App.Current.MainWindow = AppViewModel.mainWindow;

					// The bookshelf control is added only if the grid is still empty, and it
					// starts hidden.
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						if (AppViewModel.mainWindow.BookShelfGrid.Children.Count == 0)
						{
							AppViewModel.mainWindow.BookShelfGrid.Children.Add(MenuSingletons.DigiBookShelfInstance());
						}
						AppViewModel.mainWindow.BookShelfGrid.Visibility = Visibility.Hidden;
					});
				}
			}
			catch (Exception e)
			{
				// Any exception is logged by message only and shown as a generic error; the busy
				// flag is still cleared by finally.
				AppViewModel.SaveErrorLog(e.Message);
				ErrInfo = "登录发生错误";
			}
			finally
			{
				AppViewModel.Main.IsBusy = false;
			}
		}

		/// <summary>
		/// Logs in from the partner parameter held in LoginApi.Thirdpartyparameter rather than from
		/// the passed token. After success it only swaps windows; it saves no history, sets no test
		/// flag and builds no bookshelf.
		/// </summary>
		public async void ThirdpartyDologin(bool bFirstLogin = true, string ThirdPartLoginToken = "")
		{
			try
			{
				ErrInfo = string.Empty;
				string token = ThirdPartLoginToken;




				AppViewModel.Main.IsBusy = true;
				bool isSucc = await Task.Run<bool>(() =>
				{
					if (bFirstLogin)
					{
						// When the parameter is empty, nothing is fetched and the flow goes on to
						// FurtherLogin with whatever GlobalData.User already holds.
						if (!string.IsNullOrEmpty(LoginApi.Thirdpartyparameter))
						{
							string yuan = LoginApi.Thirdpartyparameter;
							// Normalises the Base64 text: it removes '%' and ',' and turns spaces
							// back into '+', the Base64 character that URL form decoding maps to a
							// space. It then pads with '=' to a multiple of four, so a length of
							// 10 leaves remainder 2 and is padded to 10 + 4 - 2 = 12.
							yuan = yuan.Trim().Replace("%", "").Replace(",", "").Replace(" ", "+");
							if (yuan.Length % 4 > 0)
							{
								yuan = yuan.PadRight(yuan.Length + 4 - yuan.Length % 4, '=');
							}

							byte[] outputb = Convert.FromBase64String(yuan);
							// The decoded bytes are read with the system default encoding and
							// parsed as JSON carrying PartnerId and AuthorizedCode.
							LoginApi.PartnerParameter partnerParameter = JsonConvert.DeserializeObject<LoginApi.PartnerParameter>(Encoding.Default.GetString(outputb));

							string PartnerId = partnerParameter.PartnerId;
							string AuthorizedCode = partnerParameter.AuthorizedCode;


							string WebsiteUrl = "";
							string message;

							// An unknown partner ends the attempt with false and leaves ErrInfo
							// empty.
							if (!LoginApi.FindPartner(PartnerId, out message))
								return false;

							
							// Exchanges the partner id and authorization code for a session token.
							// A failure shows the message and fetches a new captcha.
							isSucc = LoginApi.ThirdpartyLogin(PartnerId, AuthorizedCode, out WebsiteUrl, out token, out message);
							if (!isSucc)
							{
								ErrInfo = message;
								RefreshVerifyCode();
								return false;
							}

								isSucc = HttpEngine.loginApi.GetLoginInfo(token, out StudentAccount account, out message);
							if (!isSucc)
							{
								RefreshVerifyCode();
								ErrInfo = message;
								return false;
							}

							string gotAccountObject = JsonConvert.SerializeObject(account);
							GlobalData.User = account;
						}

						
					}
					else if (GlobalData.User != null)
					{
						isSucc = new AuthApi().QueryUserInfo(GlobalData.User.Uuid, out StudentAccount account, out string message);
						if (isSucc)
						{
							string _token = GlobalData.User.Token;
							string _password = GlobalData.User.Password;

							GlobalData.User = account;
							GlobalData.User.Token = _token;
							GlobalData.User.Password = _password;
						}
					}
					else
					{
						ErrInfo = "登录失败，请重新输入帐号密码。";
						return false;
					}


					// Passing an empty token makes FurtherLogin preset the "no permission" scan
					// text, which it clears only if a student role is found.
					if (FurtherLogin(""))
					{
						//登录
						Account account = ReflectionHelper<Account>.CloneItem(GlobalData.User);
						account.UserRole = GlobalData.User.UserAuths.Find((UserAuth ua) => { return ua.IsCurrentRole; }).RoleId;
						account.Subject = GlobalData.User.UserAuths.Find((UserAuth ua) => { return ua.IsCurrentRole; }).CurriName;

						DigiSDKContext.InternalLogin(account);
						TrackService.SingleTon.TrackDataOnce<RecOpenApp>(new RecOpenApp(), DateTime.Now.ToString("yyyyMMddHHmmssff"));//加入统计客户端启动处理

						this.account = GlobalData.User;
					}
					else
					{
						RefreshVerifyCode();
						return false;
					}
					return true;
				});

				if (isSucc)
				{
					if (AppViewModel.mainWindow == null)
					{
						AppViewModel.mainWindow = new MainWindow();
					}
					AppViewModel.mainWindow.Show();
					AppViewModel.loginWindow.Close();
					App.Current.MainWindow = AppViewModel.mainWindow;
				}
			}
			catch (Exception e)
			{
				AppViewModel.SaveErrorLog(e.Message);
				ErrInfo = "登录发生错误";
			}
			finally
			{
				AppViewModel.Main.IsBusy = false;
			}
		}

		/// <summary>
		/// Decides whether GlobalData.User may enter. It flags the role to use and returns false
		/// either when no usable role exists or when the account must first complete its profile in
		/// a modal web page. UserType 5 skips both checks.
		/// </summary>
		public bool FurtherLogin(string ThirdPartLoginToken = "")
		{
			bool ret = false;
			bool ret2 = false;
			string infoModifyUrl = BusinessUrl.EditInfo;

			// An empty token presets the scan error text; a matching student role below clears it
			// again.
			if (string.IsNullOrEmpty(ThirdPartLoginToken))
				ScanCodeErrInfo = "没有权限";

			StudentAccount account = GlobalData.User;
			foreach (UserAuth userAuth in account.UserAuths)
			{
				// The first role whose trimmed id is "student" becomes current, and the loop stops
				// there.
				if (userAuth.RoleId.Trim() == "student")
				{
					ret = true;
					userAuth.IsCurrentRole = true;
					ScanCodeErrInfo = "";
					break;
				}
			}

			// The "usercenter:onlyrole" function key grants entry by rewriting the first UserAuth
			// to role "machine-test" and flagging it. If a student role was flagged earlier, both
			// are flagged, and the Find in the login path then picks the first entry,
			// UserAuths[0].
			if (account.functionListMap != null)
			{
				foreach (functionListMapModel map in account.functionListMap)
				{
					if (map.functionKey.Trim() == "usercenter:onlyrole")
					{
						ret = true;
						if (account.UserAuths.Count > 0)
						{
							account.UserAuths[0].IsCurrentRole = true;
							account.UserAuths[0].RoleId = "machine-test";
						}
						break;
					}
				}
			}

			// UserType 5 sets ret2, which skips the role check and the profile check below, so the
			// method returns true even when no role was flagged.
			if(account.UserType==5)
            {
				ret2 = true;
            }

			if (!ret2)
			{
				if (!ret)
				{
					ErrInfo = string.IsNullOrEmpty(m_Msg) ? "账号或密码有误，请重新输入" : m_Msg;
					return false;
				}

				// The profile must be completed when UseState is 2, when a UserType 1 account has
				// no phone number, or when PasswordChange is 0 or 2.
				if (account.UseState == 2 || (string.IsNullOrEmpty(account.Telephone) && account.UserType == 1) || account.PasswordChange == 0 || account.PasswordChange == 2)
				{
					// Resets the phone-login SMS state first, stopping the countdown timer and
					// re-enabling the code button, so the form is usable again after the page
					// closes.
					loginUserPhone.isValidate = false;
					loginUserPhone.TxtCode = "";
					Timer.Close();
					TextCodeBtnIsEnabled = true;
					SmsCodeTxt = "获取验证码";
					loginUserPhone.IsUserNameValidate = true;
					loginUser.TxtCode = "";

					// Builds a three-part code: "0" if UseState is 2 else "1", then "0" if no
					// phone else "1", then PasswordChange. For example, UseState 2 with a phone
					// and PasswordChange 0 gives "010".
					modifyCode = (account.UseState == 2 ? "0" : "1") +
											 (string.IsNullOrEmpty(account.Telephone) ? "0" : "1") +
											 account.PasswordChange;

					// Fills both placeholders in the BusinessUrl.EditInfo template and appends the
					// fixed query flags.
					infoModifyUrl = infoModifyUrl.Replace("{modifyCode}", modifyCode).Replace("{userType}", account.UserType.ToString()) + "&isPcStudent=1&form=auth";

					AppViewModel.SaveLog("跳转补充个人信息网址：" + infoModifyUrl);

					// FurtherLogin runs inside LoginAsync's background task, so the window work is
					// sent to the UI thread. Invoke blocks that task until the modal window
					// closes.
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						App.Current.MainWindow.Hide();

						// The completion handler is live only while the window is shown, and it is
						// unregistered after ShowDialog returns.
						MyMessageHub.MessageHub.Register("CompleteUserInfo", AfterCompleteUserInfo);
						InfoModifiedWindow = new FrameWindow(new LoginModule(infoModifyUrl), "完善资料")
						{
							WindowState = WindowState.Normal,
							Owner = App.Current.MainWindow
						};
						InfoModifiedWindow.ShowDialog();

						// IsClickClose means the user closed the page without finishing, so the
						// login window comes back with a new captcha; finishing is handled by
						// AfterCompleteUserInfo instead.
						if (InfoModifiedWindow.IsClickClose)
						{
							App.Current.MainWindow.Show();
							RefreshVerifyCode();
						}

						MyMessageHub.MessageHub.UnRegister("CompleteUserInfo", AfterCompleteUserInfo);

					});
					// Returns false even after the page is finished, because login continues
					// through AfterCompleteUserInfo calling LoginAsync again.
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Hub handler registered during the unbound-scan prompt. It opens the first argument as a
		/// URL in a modal protocol window and ignores the dialog result.
		/// </summary>
		bool OpenUrl(params object[] i)
		{
			if (i.Length > 0)
			{
				FrameWindow protocolWin = new FrameWindow(new ShowWindowModule(i[0].ToString()), "协议")
				{
					WindowState = WindowState.Normal,
					Owner = App.Current.MainWindow
				};
				bool res = protocolWin.ShowDialog().GetValueOrDefault();
			}
			return true;
		}

		/// <summary>
		/// 刷新验证码
		/// </summary>
		public async void RefreshVerifyCode()
		{
			// Clearing the code and image first removes the stale captcha while the fetch runs.
			// When this is called from LoginAsync's background task, these writes happen on that
			// thread.
			loginUser.TxtCode = string.Empty;
			ImgVerifyCode = null;

			// GetVerifyCode fills the verifyCode field from the background thread; the field is
			// read after the await.
			bool isSucc = await Task.Run(() =>
			{
				string msg;
				return HttpEngine.loginApi.GetVerifyCode(out verifyCode, out msg);
			});

			// A failed fetch or a null result shows the red-cross image. Freezing makes the bitmap
			// read-only, so it can be used from any thread.
			if (!isSucc || verifyCode == null)
			{
				BitmapImage bitmapImg = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/Login/red-cross.png", UriKind.RelativeOrAbsolute));
				bitmapImg.Freeze();
				ImgVerifyCode = bitmapImg;
				return;
			}
			else
			{
				// The captcha id is stored on loginUser so the next Login call can send it with
				// the typed text; the image arrives as Base64.
				loginUser.VerifyCodeID = verifyCode.CaptchaId;
				BitmapImage bitmapImg = CommonHelper.BytesToBitmapImage(Convert.FromBase64String(verifyCode.ImageString));
				ImgVerifyCode = bitmapImg;
			}
		}

		/// <summary>
		/// Last captcha returned by the server; it is written by the background fetch.
		/// </summary>
		private VerifyCode verifyCode;

		#endregion

		#region 扫码登录&手机号登录
		/// <summary>
		/// Makes a new socket when none exists or when QQ mode is active, so a QQ refresh gets a
		/// fresh session. Otherwise it reopens a closed socket. The URL carries a random session id
		/// and the Base64 of the serialised agent JSON.
		/// </summary>
		public void InitWebSocket()
		{
			AppViewModel.SaveLog("WS QRCode Initializing");
			if (ws == null || this.qRCodeMode == QRCodeMode.QQ)
			{
				// Guid format "N" gives 32 hex digits with no hyphens, followed by the fixed
				// client suffix.
				string socketSessionId = Guid.NewGuid().ToString("N") + ":system-application-student";
				byte[] userAgent = System.Text.Encoding.Default.GetBytes(JsonConvert.SerializeObject(SystemHelper.Agent));
				ws = new WebSocket(BusinessUrl.QRCodeLogin + "/" + socketSessionId + "/" + Convert.ToBase64String(userAgent));

				ws.DataReceived -= Ws_DataReceived;
				ws.MessageReceived -= Ws_MessageReceived;
				ws.Error -= Ws_Error;
				ws.Opened -= Ws_Opened;
				ws.Closed -= Ws_Closed;

				// All five handlers are attached before Open, so the Opened event cannot be
				// missed.
				ws.DataReceived += Ws_DataReceived;
				ws.MessageReceived += Ws_MessageReceived;
				ws.Error += Ws_Error;
				ws.Opened += Ws_Opened;
				ws.Closed += Ws_Closed;
				ws.Open();
			}
			else
			{
				// Open exceptions on an existing socket are swallowed here; connection errors
				// still arrive through Ws_Error.
				if (ws.State == WebSocketState.Closed)
				{
					try
					{
						ws.Open();
					}
					catch (Exception e)
					{
					}
				}
			}
		}

		/// <summary>
		/// Every successful open requests a code for the current mode and arms the three-second
		/// timeout.
		/// </summary>
		private void Ws_Opened(object sender, EventArgs e)
		{
			requestQRCode();
			this.QRCodeTimeOutTimer.Start();
		}

		/// <summary>
		/// Sends "wechat:refresh" or "qq:refresh" depending on qRCodeMode. The reply is handled in
		/// Ws_MessageReceived under the "refresh" or "qq:refresh" type.
		/// </summary>
		private void requestQRCode()
		{
			AppViewModel.SaveLog("刷新二维码:" + qRCodeMode.ToString());

			ScanCodeErrInfo = "";
			QrCodeLoading = true;

			if (qRCodeMode == QRCodeMode.Wechat)
			{
				ws.Send("wechat:refresh");
			}
			else
			{
				// QQ
				ws.Send("qq:refresh");
			}
		}

		/// <summary>
		/// Stops the timeout and disposes the expiry timer so that neither fires after a
		/// disconnect.
		/// </summary>
		private void Ws_Closed(object sender, EventArgs e)
		{
			this.QRCodeTimeOutTimer.Stop();
			DisposeQRCodeTimer?.Dispose();
		}

		/// <summary>
		/// Three seconds after a request, a still-empty image is replaced by the failure image. An
		/// image whose string form is the failure image's pack URI brings back the error button.
		/// </summary>
		public void QRCodeTimeOutCycle(Object sender, EventArgs e)
		{
			QRCodeTimeOutTimer.Stop();
			QrCodeLoading = false;

			if (ImgQrCode == null)
			{
				refreshQRCode(null);
			}
			else if (ImgQrCode.ToString() == "pack://application:,,,/Resources/Images/Login/qrCodeFailed.png")
			{
				ErrCodeBtnVisible = true;
			}
		}

		/// <summary>
		/// Threading-timer callback that fires once after the server's interval. It disposes its
		/// own timer, shows the failure image and asks the user to refresh.
		/// </summary>
		public void timeCycle(object state)
		{
			DisposeQRCodeTimer.Dispose();
			refreshQRCode(null);//二维码过期提示
			ScanCodeErrInfo = "二维码已过期，请点击刷新";
		}

		/// <summary>
		/// Each message is JSON with a "type" field. Any parse or handling exception falls back to
		/// the failure image, and finally clears the loading flag.
		/// </summary>
		private void Ws_MessageReceived(object sender, WebSocket4Net.MessageReceivedEventArgs e)
		{
			AppViewModel.SaveLog("WS QRCode MessageReceived:" + e.Message);

			try
			{
				var jso = (JObject)JsonConvert.DeserializeObject(e.Message);
				var type = jso["type"].ToString();
				switch (type)
				{
					// The Wechat reply: "message" is the text to encode as a QR image, and
					// "interval" is its lifetime in seconds. An interval of 120 arms a one-shot
					// timer at 120000 ms, and a period of -1 means it does not repeat.
					case "refresh"://二维码获取
						if (!string.IsNullOrEmpty(jso["message"].ToString()))
						{
							refreshQRCode(jso["message"].ToString());
							DisposeQRCodeTimer = new System.Threading.Timer(new System.Threading.TimerCallback(timeCycle), null, Convert.ToInt32(jso["interval"]) * 1000, -1);
						}
						else
							refreshQRCode(null);

						break;
					// The QQ reply shows its code and cancels any running expiry timer, so QQ
					// codes are never timed out here.
					case "qq:refresh":
						if (!string.IsNullOrEmpty(jso["message"].ToString()))
						{
							refreshQRCode(jso["message"].ToString());
							DisposeQRCodeTimer?.Dispose();
						}
						else
							refreshQRCode(null);
						break;
					// The same message is read again as ScanLoginInfo, whose bind flag and
					// userInfo list choose the branch below.
					case "success":
						var data = JsonConvert.DeserializeObject<ScanLoginInfo>(e.Message);
						// A bound scan with no accounts means the user has no permission, and
						// handling stops.
						if (data.userInfo == null || data.userInfo?.Count == 0)
						{
							if (data.bind)
							{
								ScanCodeErrInfo = "用户无权限";
								break;
							}
						}
						// For an unbound scan, the prompt runs on the UI thread, and the three hub
						// handlers stay registered only for its lifetime. Confirming switches the
						// window to account-and-password mode.
						if (!data.bind)
						{
							System.Windows.Application.Current.Dispatcher.Invoke(() =>
							{
								App.Current.MainWindow.Hide();
								MyMessageHub.MessageHub.Register("openurl", OpenUrl);
								MyMessageHub.MessageHub.Register("CompleteUserInfo", AfterCompleteUserInfo);
								MyMessageHub.MessageHub.Register("3rdPartyLogin", ThirdPartyLogin);
								string refreshurl = qRCodeMode == QRCodeMode.Wechat ?
									string.Format(BusinessContext.BusinessUrl.WXLoginBindUrl, data.openId, data.unionId) :
									string.Format(BusinessContext.BusinessUrl.QQLoginBindUrl, data.openId, data.unionId);

								ConfirmSwitch CSwindow = new ConfirmSwitch();
								CSwindow.Owner = AppViewModel.loginWindow;

								if (qRCodeMode == QRCodeMode.QQ)
								{
									CSwindow.txt.Text = "该QQ未绑定用户，  是否切换为账号登录？";
								}
								else
								{
									CSwindow.txt.Text = "该微信未绑定用户， 是否切换为账号登录？";
								}

								CSwindow.ShowDialog();
								if (CSwindow.IsConfirm)
								{
									IsScanLogin = false;
									IsAccountLogin = true;
								}

								//关闭补充个人信息窗口-比如选择切换账号
								App.Current.MainWindow.Show();
								MyMessageHub.MessageHub.UnRegister("3rdPartyLogin", ThirdPartyLogin);
								MyMessageHub.MessageHub.UnRegister("CompleteUserInfo", AfterCompleteUserInfo);
								MyMessageHub.MessageHub.UnRegister("openurl", OpenUrl);
							});
						}
						else
						{
							// With more than one account, the user picks one, and cancelling ends
							// without login; with exactly one, it is used directly. The chosen
							// tokenId and openId are exchanged for a token that starts LoginAsync.
							System.Windows.Application.Current.Dispatcher.Invoke(() =>
							{
								string m_Msg = string.Empty;
								// The login type sent to the server follows the mode: "wechat_web"
								// or "qq_web".
								string loginType = "wechat_web";

								if (qRCodeMode == QRCodeMode.QQ)
								{
									loginType = "qq_web";
								}

								string tokenId = string.Empty;
								string token;
								if (data.userInfo.Count > 1)
								{
									SelectAccountLogin accountWindow = new SelectAccountLogin(data.userInfo);
									accountWindow.Owner = AppViewModel.loginWindow;
									AppViewModel.loginWindow.Hide();
									accountWindow.ShowDialog();
									AppViewModel.loginWindow.Show();

									if (accountWindow.SelectedLoginUser != null)
									{
										tokenId = accountWindow.SelectedLoginUser.tokenId;
									}
									else
									{
										return;
									}
								}
								else
								{
									tokenId = data.userInfo[0].tokenId;
								}

								if (HttpEngine.loginApi.QRCodeLoginGetToken(loginType, tokenId, data.openId, out token, out m_Msg))
								{
									LoginAsync(true, token);
								}
								else
									ScanCodeErrInfo = m_Msg;
							});
						}
						break;
					// A server "error" message shows the failure image with no extra text.
					case "error":
						refreshQRCode(null);
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				refreshQRCode(null);
				AppViewModel.SaveErrorLog(ex.Message);
			}
			finally
			{
				QrCodeLoading = false;
			}
		}

		/// <summary>
		/// Hub handler live during the unbound-scan prompt. Its first argument is a token that
		/// starts LoginAsync, and then InfoModifiedWindow is closed.
		/// </summary>
		private bool ThirdPartyLogin(params object[] i)
		{
			if (i.Length > 0)
			{
				string token = i[0].ToString();

				LoginAsync(true, token);
				InfoModifiedWindow.Close();
			}
			return true;
		}

		/// <summary>
		/// Binary frames are only logged as UTF-8 text; all protocol handling goes through text
		/// messages.
		/// </summary>
		private void Ws_DataReceived(object sender, DataReceivedEventArgs e)
		{
			string s = Encoding.UTF8.GetString(e.Data);
			AppViewModel.SaveLog("WS QRCode DataReceived:" + s);
		}

		/// <summary>
		/// A SocketException gets the network-problem text, and other errors show their own
		/// message. Both cases then show the failure image and log the full exception.
		/// </summary>
		private void Ws_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
		{
			if (e.Exception is System.Net.Sockets.SocketException)
			{
				ScanCodeErrInfo = "网络异常,请检查您的网络状态！";
			}
			else
			{
				ScanCodeErrInfo = "二维码登录异常：" + e.Exception.Message;
			}
			refreshQRCode(null);
			AppViewModel.SaveLog(e.Exception.ToString());
		}

		/// <summary>
		/// Set through ScanCodeErrInfo, whose setter rewrites one library message before storing
		/// it.
		/// </summary>
		public string _ScanCodeErrInfo;

		public double ErrQrCodeOpacity
		{
			get
			{
				return _ErrQrCodeOpacity;
			}
			set
			{
				_ErrQrCodeOpacity = value;
				RaisePropertyChanged(() => ErrQrCodeOpacity);
			}
		}

		/// <summary>
		/// 错误提示或红叉X
		/// </summary>
		public bool ErrCodeBtnVisible
		{
			get
			{
				return _ErrCodeBtnVisible;
			}
			set
			{
				_ErrCodeBtnVisible = value;
				RaisePropertyChanged(() => ErrCodeBtnVisible);
			}
		}

		private void RefreshQRCode(string strData)
		{
			QrCodeLoading = false;

			if (string.IsNullOrEmpty(strData))
			{
				tmpbitmapImg = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/Login/qrCodeFailed.png", UriKind.RelativeOrAbsolute));
				tmpbitmapImg.Freeze();

				ErrQrCodeOpacity = 0.1;
				ErrCodeBtnVisible = true;

				//二维码窗口大小
				ImgQrCodeWidth = 253;
				ImgQrCodeHight = 253;
			}
			else
			{
				byte[] imgBytes = QRCodeHelper.GenerateQRCode(strData);
				tmpbitmapImg = CommonHelper.BytesToBitmapImage(imgBytes);
				ErrQrCodeOpacity = 1;
				ErrCodeBtnVisible = false;

				ImgQrCodeWidth = 283;
				ImgQrCodeHight = 283;
			}

			System.Windows.Application.Current.Dispatcher.Invoke(() =>
			{
				ImgQrCode = tmpbitmapImg;
			});
		}
		#endregion

		#region 双端控件及其命令集合

		/// <summary>
		/// 本地客户端是否需要更新命令
		/// </summary>
		public void CheckUpdateExNew()
		{
			// Clears the link first, so a failed or empty check leaves no stale download link.
			// Only the first downloadMes entry's downloadLink is used, and UpdateSeeVisible
			// follows whether a link was found.
			NewVersionDownloadLink = null;
			string jsonResult = string.Empty;
			try
			{
				bool isSucc = HttpEngine.loginApi.GetVersionInfoNew(out jsonResult);
				if (isSucc)
				{
					JObject jObject = JObject.Parse(jsonResult);
					// "downloadMes" holds JSON array text, so it is parsed a second time. A
					// missing key throws inside the try and is logged, and visibility is left
					// unchanged.
					if (!string.IsNullOrEmpty(jObject["data"]["downloadMes"].ToString()))
					{
						var jObjectMesArry = JArray.Parse(jObject["data"]["downloadMes"].ToString());

						foreach (var item in jObjectMesArry)
						{
							JObject downloadInfo = (JObject)item;
							NewVersionDownloadLink = downloadInfo["downloadLink"].ToString();
							break;
						}
					}
				}
				else
				{
					AppViewModel.SaveLog("获取更新信息失败");
				}

				if (NewVersionDownloadLink != null)
				{
					UpdateSeeVisible = true;
				}
				else
				{
					UpdateSeeVisible = false;
				}
			}
			catch (Exception ex)
			{
				AppViewModel.SaveLog(string.Format("获取更新信息失败:{0}", ex));
			}
		}
		/// <summary>
		/// 控制"新生通道"按钮显示不显示
		/// </summary>
		public async void ShowButton()
		{
			// The server check runs on a background task, and its boolean decides
			// NewStudentVisible. An exception leaves the button as it was.
			try
			{
				AppViewModel.Main.IsBusy = true;
				string msg;
				bool isSucc = await Task.Run<bool>(() =>
				{
					bool rettt = LoginApi.ShowButton(out msg);
					return rettt;
				});

				if (isSucc)
				{
					NewStudentVisible = true;
				}
				else
				{
					NewStudentVisible = false;
				}
			}
			catch (Exception ex)
			{
				return;
			}
			finally
			{
				AppViewModel.Main.IsBusy = false;
			}
		}

		public ObservableCollection<UcListComboBoxItem> DisplayUserLogs
		{
			get
			{
				return _DisplayUserLogs;
			}
			set
			{
				_DisplayUserLogs = value;
				RaisePropertyChanged(() => DisplayUserLogs);
			}
		}

		public bool QrCodeLoading
		{
			get
			{
				return _QrCodeLoading;
			}
			set
			{
				_QrCodeLoading = value;
				RaisePropertyChanged(() => QrCodeLoading);
			}
		}

		/// <summary>
		/// This setter raises no change notification; the value is only read by the
		/// history-selection command.
		/// </summary>
		public UcListComboBoxItem UserLogsSelectedItem
		{
			get
			{
				return _UserLogsSelectedItem;
			}
			set
			{
				_UserLogsSelectedItem = value;
			}
		}

		/// <summary>
		/// Null means no update is offered; CheckUpdateExNew sets it from the first download entry.
		/// </summary>
		public string NewVersionDownloadLink { get; set; }

		public bool UpdateSeeVisible
		{
			get
			{
				return _UpdateSeeVisible;
			}
			set
			{
				_UpdateSeeVisible = value;
				RaisePropertyChanged(() => UpdateSeeVisible);
			}
		}

		/// <summary>
		/// Account mode is the default on start, and the scan prompts set it back to true when the
		/// user agrees to switch.
		/// </summary>
		private bool _IsAccountLogin = true;
		public bool IsAccountLogin
		{
			get
			{
				return _IsAccountLogin;
			}
			set
			{
				_IsAccountLogin = value;
				RaisePropertyChanged(() => IsAccountLogin);
			}
		}

		public bool OpenUserListVisible
		{
			get
			{
				return _OpenUserListVisible;
			}
			set
			{
				_OpenUserListVisible = value;
				RaisePropertyChanged(() => OpenUserListVisible);
			}
		}

		public bool BtnOpenUserListVisible
		{
			get
			{
				return _BtnOpenUserListVisible;
			}
			set
			{
				_BtnOpenUserListVisible = value;
				RaisePropertyChanged(() => BtnOpenUserListVisible);
			}
		}

		public bool BtnShowPswChecked
		{
			get
			{
				return _BtnShowPswChecked;
			}
			set
			{
				_BtnShowPswChecked = value;
				RaisePropertyChanged(() => BtnShowPswChecked);
			}
		}

		private bool _BtnShowPswEnable = true;
		public bool BtnShowPswEnable
		{
			get
			{
				return _BtnShowPswEnable;
			}
			set
			{
				_BtnShowPswEnable = value;
				RaisePropertyChanged(() => BtnShowPswEnable);
			}
		}

		/// <summary>
		/// 账户是否输入的是手机号
		/// </summary>
		public bool IsAccountIsPhone
		{
			get { return _IsAccountIsPhone; }
			// Only setting true notifies the view; setting false changes the field silently.
			set
			{
				_IsAccountIsPhone = value;
				if (value)
				{
					RaisePropertyChanged(() => IsAccountIsPhone);
				}
			}
		}

        #region 文本框变化时会触发验证函数，所以两个账售界面分开

        /// <summary>
        /// 账号密码登录用的错误提示
        /// </summary>
        public string _ErrInfo;

        public string ErrInfo
		{
			get { return _ErrInfo; }
			set
			{
				_ErrInfo = value;
				RaisePropertyChanged(() => ErrInfo);
			}
		}

		/// <summary>
		/// 手机号登录用的错误提示
		/// </summary>
		public string _ErrInfo_PhoneLogin;

		public string ErrInfo_PhoneLogin
		{
			get { return _ErrInfo_PhoneLogin; }
			set
			{
				_ErrInfo_PhoneLogin = value;
				RaisePropertyChanged(() => ErrInfo_PhoneLogin);
			}
		}
		#endregion

		/// <summary>
		/// 登录帐户
		/// </summary>
		public StudentAccount account { get; set; }

		/// <summary>
		/// 253 is the size for the mask and failure images; refreshQRCode switches to 325 when it
		/// shows a generated code.
		/// </summary>
		private double m_ImgQrCodeWidth = 253;
		public double ImgQrCodeWidth
		{
			get
			{
				return m_ImgQrCodeWidth;
			}
			set
			{
				m_ImgQrCodeWidth = value;
				RaisePropertyChanged(() => ImgQrCodeWidth);
			}
		}

		private double m_ImgQrCodeHight = 253;
		public double ImgQrCodeHight
		{
			get
			{
				return m_ImgQrCodeHight;
			}
			set
			{
				m_ImgQrCodeHight = value;
				RaisePropertyChanged(() => ImgQrCodeHight);
			}
		}

		private BitmapImage m_ImgVerifyCode;

		public BitmapImage ImgVerifyCode
		{
			get
			{
				return m_ImgVerifyCode;
			}
			set
			{
				m_ImgVerifyCode = value;
				RaisePropertyChanged(() => ImgVerifyCode);
			}
		}


		/// <summary>
		/// 是否为扫码登录
		/// </summary>
		private bool _IsScanLogin;
		/// <summary>
		/// LoginAsync saves history and UserID only when this is false and IsAccountLogin is true.
		/// </summary>
		public bool IsScanLogin
		{
			get
			{
				return _IsScanLogin;
			}
			set
			{
				_IsScanLogin = value;
				RaisePropertyChanged(() => IsScanLogin);
			}
		}

		private bool _NewStudentVisible = false;
		/// <summary>
		/// 是否显示“新生注册”按钮
		/// </summary>
		public bool NewStudentVisible
		{
			get { return _NewStudentVisible; }
			set
			{
				_NewStudentVisible = value;
				RaisePropertyChanged(() => NewStudentVisible);
			}
		}

		#region 登录帐号输入模式
		/// <summary>
		/// 提示信息可视化
		/// </summary>
		private Visibility m_TPasswordeorrVisibility = Visibility.Collapsed;
		public Visibility TPasswordeorrVisibility
		{
			get { return m_TPasswordeorrVisibility; }
			set
			{
				m_TPasswordeorrVisibility = value;
				RaisePropertyChanged(() => TPasswordeorrVisibility);
			}
		}

		/// <summary>
		/// 蒙版提示密码
		/// </summary>
		private Visibility m_PasswordeorrVisibility = Visibility.Collapsed;
		public Visibility PasswordeorrVisibility
		{
			get { return m_PasswordeorrVisibility; }
			set
			{
				m_PasswordeorrVisibility = value;
				RaisePropertyChanged(() => PasswordeorrVisibility);
			}
		}

		/// <summary>
		/// 密码强度提示文字
		/// </summary>
		public string _ErrMsgT = "只能输入半角，且特殊字符只能(!,?,@,#,%,$)";

		public string ErrMsgT
		{
			get { return _ErrMsgT; }
			set
			{
				_ErrMsgT = value;
				RaisePropertyChanged(() => ErrMsgT);
			}
		}

		#endregion

		#region 命令集合声明

		/// <summary>
		/// 账号密码登录
		/// </summary>
		public ICommand LoginCmd
		{
			// Each access builds a new RelayCommand. If the protocol box is unchecked, the user
			// must confirm in a dialog; cancelling aborts the login, and confirming continues
			// without ticking the box.
			get
			{
				return new RelayCommand(() =>
				{
					if (!loginUser.IsPorotolChecked)
					{
						ConfirmProtocol p = new ConfirmProtocol();
						p.Owner = AppViewModel.loginWindow;
						p.ShowDialog();
						if (!p.IsConfirm)
						{
							return;
						}
					}
					LoginAsync(true);
				});
			}
		}

		/// <summary>
		/// 密码框记住密码
		/// </summary>
		public ICommand RememberPwdCmd
		{
			get
			{
				// Remembering a password forces show-password off and disables that toggle.
				// Otherwise the toggle is re-enabled but reset to hidden.
				return new RelayCommand(() =>
				{
					BtnShowPswChecked = false;
					loginUser.IsShowPassword = false;
					if (loginUser.IsRemember)
					{
						BtnShowPswEnable = false;
					}
					else
					{
						BtnShowPswEnable = true;
					}
				});
			}
		}

		/// <summary>
		/// 显示密码
		/// </summary>
		public ICommand ShowPWDCmd
		{
			get
			{
				// While Remember is on, the password cannot be revealed, so the toggle stays off
				// and disabled.
				return new RelayCommand(() =>
				{
					if (loginUser.IsRemember)
					{
						BtnShowPswChecked = false;
						loginUser.IsShowPassword = false;
						BtnShowPswEnable = false;
					}
					else
					{
						loginUser.IsShowPassword = !loginUser.IsShowPassword;
						BtnShowPswEnable = true;
					}
				});
			}
		}

		/// <summary>
		/// 重新获取验证码
		/// </summary>
		public ICommand RefreshVerifyCodeCmd
		{
			get
			{
				return new RelayCommand(() =>
				{
					RefreshVerifyCode();
				});
			}
		}

		/// <summary>
		/// 用户协议
		/// </summary>
		public ICommand UserPorotolCmd
		{
			get
			{
				return new RelayCommand(() =>
				{
					// Appending the current time gives each open a different URL.
					string timestamp = "?timestamp = " + System.DateTime.Now.ToString("yyyyMMddHHmmssms");

					string UserProtocolUrl = ConfigurationManager.AppSettings["User_Protocol"] + timestamp;
					// Only one user-agreement window is kept. An open one is closed first, and its
					// Closed handler clears the field.
					if (User_ProtocolWindow != null)
					{
						User_ProtocolWindow.Close();
					}
					User_ProtocolWindow = new FrameWindow(new ShowWindowModule(UserProtocolUrl), "用户协议")
					{
						WindowState = WindowState.Normal
					};
					User_ProtocolWindow.Closed += (s, e) =>
					{
						User_ProtocolWindow = null;
					};
					User_ProtocolWindow.Show();
				});
			}
		}

		/// <summary>
		/// 隐私协议
		/// </summary>
		public ICommand PrivatePorotolCmd
		{
			get
			{
				return new RelayCommand(() =>
				{
					string timestamp = "?timestamp = " + System.DateTime.Now.ToString("yyyyMMddHHmmssms");
					// The settings key is read exactly as written, space included, so the
					// configuration entry must use the same key.
					string PrivacyProtocolUrl = ConfigurationManager.AppSettings["Privacy _Protocol"] + timestamp;
					if (PrivatePorotolWindow != null)
					{
						PrivatePorotolWindow.Close();
					}
					PrivatePorotolWindow = new FrameWindow(new ShowWindowModule(PrivacyProtocolUrl), "隐私政策")
					{
						WindowState = WindowState.Normal
					};
					PrivatePorotolWindow.Closed += (s, e) =>
					{
						PrivatePorotolWindow = null;
					};
					PrivatePorotolWindow.Show();
				});
			}
		}


		/// <summary>
		/// 点击更新按钮
		/// </summary>
		public ICommand DownLoadUpdateCmd
		{
			get
			{
				// Delegates the actual update check and download to VersionUpdate, owned by the
				// current main window.
				return new RelayCommand(() =>
				{
					var vu = new VersionUpdate();
					vu.versionUpdateModel.CheckUpdateExNew(App.Current.MainWindow, true);
				});
			}
		}

		/// <summary>
		/// Hub handler that runs the update check only when the first argument is a MainWindow.
		/// </summary>
		private bool CheckUpdate(params object[] i)
		{
			if (i.Length > 0)
			{
				if (i[0] is MainWindow)
				{
					var vu = new VersionUpdate();
					vu.versionUpdateModel.CheckUpdateExNew(App.Current.MainWindow, true);
				}
			}
			return true;
		}


		/// <summary>
		/// 忘记密码（重置密码）
		/// </summary>
		public ICommand ForgetPWDCmd
		{
			get
			{
				// Closes any open agreement windows, then shows the reset page modally with
				// AterForgetPWD registered. A true dialog result, set by that handler, clears the
				// typed password.
				return new RelayCommand(() =>
				{
					#region 离开每个页面都解除下面的窗口
					if (PrivatePorotolWindow != null)
					{
						PrivatePorotolWindow.Close();
					}
					if (User_ProtocolWindow != null)
					{
						User_ProtocolWindow.Close();
					}
					#endregion

					MyMessageHub.MessageHub.Register("AterForgetPWD", AterForgetPWD);
					ForgetPWDWindow = new FrameWindow(new ShowWindowModule(BusinessUrl.PassWordReset), "忘记密码")
					{
						WindowState = WindowState.Normal
					};
					App.Current.MainWindow.Hide();
					if (ForgetPWDWindow.ShowDialog().GetValueOrDefault())
					{
						loginUser.PassWord = "";
					}
					App.Current.MainWindow.Show();

					MyMessageHub.MessageHub.UnRegister("AterForgetPWD", AterForgetPWD);
				});
			}
		}

		private bool AterForgetPWD(params object[] i)
		{
			// A finished reset closes the dialog as accepted, so the old password is cleared.
			ForgetPWDWindow.DialogResult = true;
			return true;
		}

		/// <summary>
		/// 重置密码
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		private bool ForgetPWD(params object[] i)
		{
			#region 离开每个页面都解除下面的窗口
			// Same flow as ForgetPWDCmd, but started through the "ForgetPWD" hub message
			// registered in the constructor.
			if (PrivatePorotolWindow != null)
			{
				PrivatePorotolWindow.Close();
			}
			if (User_ProtocolWindow != null)
			{
				User_ProtocolWindow.Close();
			}
			#endregion

			MyMessageHub.MessageHub.Register("AterForgetPWD", AterForgetPWD);
			ForgetPWDWindow = new FrameWindow(new ShowWindowModule(BusinessUrl.PassWordReset), "忘记密码")
			{
				WindowState = WindowState.Normal
			};
			App.Current.MainWindow.Hide();
			if (ForgetPWDWindow.ShowDialog().GetValueOrDefault())
			{
				loginUser.PassWord = "";
			}
			App.Current.MainWindow.Show();

			MyMessageHub.MessageHub.UnRegister("AterForgetPWD", AterForgetPWD);
			return true;
		}


		/// <summary>
		///  删除用户登录历史
		/// </summary>
		public ICommand RemoveUserListCmd
		{
			get
			{
				// The parameter is the ListBoxItem, and its DataContext is the history entry to
				// remove.
				return new RelayParameterizedCommand((par) =>
				{
					UcListComboBoxItem comboBoxItem = (par as ListBoxItem).DataContext as UcListComboBoxItem;
					RemoveUserList(comboBoxItem);
				}
				);
			}
		}

		/// <summary>
		/// 从登录历史列表中删除某个用户
		/// </summary>
		/// <param name="item"></param>
		public void RemoveUserList(UcListComboBoxItem item)
		{
			// Removes the entry from the displayed list, then removes the first saved log whose
			// trimmed name matches, and writes the remaining logs back through AccountUtils.Save.
			if (item != null && DisplayUserLogs.Contains(item))
			{
				DisplayUserLogs.Remove(item);
			}
			var temp = GlobalData.UserLogs.ToList().FirstOrDefault(p => p.UserName.Trim() == item.Name.Trim());
			if (temp != null)
			{
				GlobalData.UserLogs.Remove(temp);
			}
			AccountUtils.Save();

			// Hides the history button once the last entry is gone.
			if (DisplayUserLogs.Count == 0)
			{
				BtnOpenUserListVisible = false;
			}
		}

		/// <summary>
		///  展开登录历史列表
		/// </summary>
		public ICommand ShowUserListCmd
		{
			get
			{
				return new RelayCommand(() =>
				{
					OpenUserListVisible = !OpenUserListVisible;
				}
				);
			}
		}

		/// <summary>
		/// 选中登录历史列表中的某项
		/// </summary>
		public ICommand UserListSelectionChangedCmd
		{
			get
			{
				return new RelayParameterizedCommand((par) =>
				{
					// The parameter is the ListBox. A SelectedIndex of -1 is ignored, which also
					// covers the reset below.
					var uslg = par as ListBox;
					if (uslg.SelectedIndex == -1) return;

					// Matches the saved log by exact user name against the selected item's
					// DisplayName. A stored password turns Remember on, and an empty one turns it
					// off.
					var userLogInfo = GlobalData.UserLogs.FirstOrDefault(p => p.UserName == UserLogsSelectedItem.DisplayName);
					if (userLogInfo != null)
					{
						loginUser.UserName = userLogInfo.UserName;
						loginUser.PassWord = userLogInfo.Password;

						if (!string.IsNullOrEmpty(userLogInfo.Password))
						{
							loginUser.IsRemember = true;
						}
						else
						{
							loginUser.IsRemember = false;
						}
					}

					OpenUserListVisible = false;
					// Resetting the index lets the same entry be picked again. The show-password
					// toggle is then locked or unlocked to match Remember.
					uslg.SelectedIndex = -1;

					if (loginUser.IsRemember)
					{
						BtnShowPswEnable = false;
					}
					else
					{
						BtnShowPswEnable = true;
					}
				}
				);
			}
		}

		/// <summary>
		/// 账号登录切换
		/// </summary>
		public ICommand LoginSwitchCmd
		{
			get
			{
				return new RelayCommand(() =>
				{
					// Flips between scan and account modes. With the protocol agreed, a missing
					// socket is created and a closed one reopened; otherwise the socket is closed
					// and the QR area returns to its mask state.
					IsScanLogin = !IsScanLogin;
					if (loginUser.IsPorotolChecked)
					{
						if (ws == null)
						{
							InitWebSocket();
						}
						else if (ws.State == WebSocketState.Closed)
						{
							ws.Open();
						}
					}
					else
					{
						ws?.Close();
						ScanCodeErrInfo = "";

						ScanCodeErrInfo = "";
						ImgQrCode = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/Login/QRCodeMask.png", UriKind.RelativeOrAbsolute));
						QrCodeLoading = false;
						ErrQrCodeOpacity = 1;
						ErrCodeBtnVisible = false;
						ImgQrCodeWidth = 253;
						ImgQrCodeHight = 253;
					}
				});
			}
		}

		/// <summary>
		/// 新生通道
		/// </summary>
		public ICommand NewStudentCmd
		{
			get
			{

				return new RelayCommand(() =>
				{
					// Same protocol confirmation as LoginCmd; when the box is already ticked, the
					// account error text is cleared instead.
					if (!loginUser.IsPorotolChecked)
					{
						ConfirmProtocol p = new ConfirmProtocol();
						p.Owner = AppViewModel.loginWindow;
						p.ShowDialog();
						if (!p.IsConfirm)
						{
							return;
						}
					}
					else
					{
						ErrInfo = "";
					}

					// Clears any earlier new-student entries through the hub before the window
					// opens.
					MyMessageHub.MessageHub.Execute("ClearucNewUser");//清空绑定信息

					NewStudentIDcardWindow = new FrameWindow(new ucNewStudentIDcard(), "新生通道");
					App.Current.MainWindow.Visibility = Visibility.Hidden;
					NewStudentIDcardWindow.ShowDialog();

					// The login window is restored only when the new-student window was closed by
					// the user.
					if (NewStudentIDcardWindow.IsClickClose)
					{
						App.Current.MainWindow.Visibility = Visibility.Visible;
						App.Current.MainWindow.Show();
					}
				});
			}
		}
		#endregion

		#region 其他function
		private void NewStudentIDcardWindow_Closed(object sender, EventArgs e)
		{
			App.Current.MainWindow.Visibility = Visibility.Visible;
			App.Current.MainWindow.Show();
		}
		#endregion

		/// <summary>
		/// Starts on the mask image, which RefreshQRCodeCmd recognises as a pack image.
		/// </summary>
		private BitmapImage m_ImgQrCode = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/Login/QRCodeMask.png", UriKind.RelativeOrAbsolute));

		public BitmapImage ImgQrCode
		{
			get
			{
				return m_ImgQrCode;
			}
			set
			{
				m_ImgQrCode = value;
				RaisePropertyChanged(() => ImgQrCode);
			}
		}

		public string ScanCodeErrInfo
		{
			get
			{
				return _ScanCodeErrInfo;
			}
			set
			{
				// The library's send-before-open error is shown as the network-problem text; every
				// other value is stored as given.
				if (value.Contains("You must send data by websocket after websocket is opened"))
				{
					_ScanCodeErrInfo = "网络异常,请检查您的网络状态！";
				}
				else
				{
					_ScanCodeErrInfo = value;
				}
				RaisePropertyChanged(() => ScanCodeErrInfo);
			}
		}

		public ICommand PorotolChkCmd
		{
			get
			{
				// Unticking the protocol box disconnects the socket and masks the QR area; ticking
				// it starts or reopens the connection.
				return new RelayCommand(() =>
				{
					if (!loginUser.IsPorotolChecked)
					{
						ws.Close();//断开连接
						ScanCodeErrInfo = "";
						ImgQrCode = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/Login/QRCodeMask.png", UriKind.RelativeOrAbsolute));
						QrCodeLoading = false;
						ErrQrCodeOpacity = 1;
						ErrCodeBtnVisible = false;
						ImgQrCodeWidth = 253;
						ImgQrCodeHight = 253;
					}
					else
					{
						InitWebSocket();//重新启动连接
					}
				});
			}
		}

		/// <summary>
		/// Filled on the caller's thread and read inside Dispatcher.Invoke when the image is
		/// swapped in.
		/// </summary>
		BitmapImage tmpbitmapImg;//全局-没有这个变量一旦图片错误程序会直接关闭

		/// <summary>
		/// Null or empty input shows the frozen failure image, dimmed to 0.1 with the error button
		/// at 253. Any other text is encoded as a QR bitmap at 325. The image is set through the
		/// dispatcher because socket and timer threads call this method.
		/// </summary>
		private void refreshQRCode(string strData)
		{
			QrCodeLoading = false;

			if (string.IsNullOrEmpty(strData))
			{
				tmpbitmapImg = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/Login/qrCodeFailed.png", UriKind.RelativeOrAbsolute));
				tmpbitmapImg.Freeze();

				ErrQrCodeOpacity = 0.1;
				ErrCodeBtnVisible = true;

				//二维码窗口大小
				ImgQrCodeWidth = 253;
				ImgQrCodeHight = 253;
			}
			else
			{
				ImgQrCodeWidth = 325;
				ImgQrCodeHight = 325;

				byte[] imgBytes = QRCodeHelper.GenerateQRCode(strData);
				tmpbitmapImg = CommonHelper.BytesToBitmapImage(imgBytes);

				ErrQrCodeOpacity = 1;
				ErrCodeBtnVisible = false;
			}

			System.Windows.Application.Current.Dispatcher.Invoke(() =>
			{
				ImgQrCode = tmpbitmapImg;
			});
		}

		public ICommand RefreshQRCodeCmd
		{
			get
			{
				return new RelayCommand(() =>
				{
					ScanCodeErrInfo = "";
					// A closed socket is reopened through InitWebSocket, whose Opened handler then
					// requests the code. An already-open socket gets the request directly.
					if (ws.State == WebSocketState.Closed)
					{
						InitWebSocket();
					}

					if (ws.State == WebSocketState.Open)
					{
						requestQRCode();
					}

					// When the current image came from a pack resource, such as the mask or
					// failure image, the timeout is re-armed and the spinner shown.
					if (ImgQrCode.UriSource != null && ImgQrCode.UriSource.ToString().StartsWith("pack"))
					{
						QRCodeTimeOutTimer.Start();
						QrCodeLoading = true;
						ErrCodeBtnVisible = false;
					}
				});
			}
		}
		
		public ICommand SwitchQQCmd
		{
			get
			{
				return new RelayParameterizedCommand((par) =>
				{
					// "QQ" selects QQ mode, and any other parameter selects Wechat. With the
					// protocol agreed, a new code is requested over the current socket; otherwise
					// the QR area is masked.
					if (par.ToString() == "QQ")
						{
						qRCodeMode = QRCodeMode.QQ;
						QQLoginTipsTxt = "打开QQ扫码（若已绑定）";
						}
					else
						{
							qRCodeMode = QRCodeMode.Wechat;
						QQLoginTipsTxt = "打开微信扫码（若已绑定）";
						}

					if (loginUser.IsPorotolChecked)
					{
						requestQRCode();
					}
					else
					{
						ScanCodeErrInfo = "";
						ImgQrCode = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/Login/QRCodeMask.png", UriKind.RelativeOrAbsolute));
						QrCodeLoading = false;
						ErrQrCodeOpacity = 1;
						ErrCodeBtnVisible = false;
						ImgQrCodeWidth = 253;
						ImgQrCodeHight = 253;
					}
				});
			}
		}

		/// <summary>
		/// The default text matches the default mode, Wechat, which has the enum value 0.
		/// </summary>
		public string _QQLoginTipsTxt = "打开微信扫码（若已绑定）";
		public string QQLoginTipsTxt
		{
			get
			{
				return _QQLoginTipsTxt;
			}
			set
			{
				_QQLoginTipsTxt = value;
				RaisePropertyChanged(() => this.QQLoginTipsTxt);
			}
		}

		public ICommand PhoneLoginCmd
		{
			get
			{
				return new RelayCommand(() =>
				{

					// Clears the phone error, then asks for the same protocol confirmation as the
					// other login buttons.
					ErrInfo_PhoneLogin = "";
					if (!loginUserPhone.IsPorotolChecked)
					{
						ConfirmProtocol p = new ConfirmProtocol();
						p.Owner = AppViewModel.loginWindow;
						p.ShowDialog();
						if (!p.IsConfirm)
						{
							return;
						}
					}
					PhoneLoginAsync();
				});
			}
		}

		/// <summary>
		/// LoginByPhone returns either a token or a list of accounts. An empty list with a null
		/// token is treated as an unbound phone. Several accounts lead to a picker and a second
		/// call with the chosen userId. Login goes on only when a non-empty token comes back.
		/// </summary>
		private async void PhoneLoginAsync()
		{
			List<ScanUserInfo> UserList = new List<ScanUserInfo>();
			string token = null;
			string msg = null;
			bool isSucc = await Task.Run<bool>(() =>
			{
				return HttpEngine.loginApi.LoginByPhone(loginUserPhone.UserName, loginUserPhone.TxtCode, out UserList, out token, out msg);
			});

			if (!isSucc)
			{
				ErrInfo_PhoneLogin = msg;
				// Server messages are compared as exact strings. Every failure stops the SMS
				// countdown and re-enables the code button; the unbound case also clears the code
				// and offers to switch to account login.
				if (msg == "该手机未绑定用户，请使用账号登录")
				{
					loginUserPhone.isValidate = false;
					loginUserPhone.TxtCode = "";
					Timer.Close();
					TextCodeBtnIsEnabled = true;
					SmsCodeTxt = "获取验证码";
					loginUserPhone.IsUserNameValidate = true;

					ConfirmSwitch CSwindow = new ConfirmSwitch();
					CSwindow.Owner = AppViewModel.loginWindow;
					CSwindow.txt.Text = "该手机未绑定用户， 是否切换到账号登录？";
					CSwindow.ShowDialog();
					if (CSwindow.IsConfirm)
					{
						IsScanLogin = false;
						IsAccountLogin = true;
					}
				}
				else if (msg == "手机验证码错误")
				{
					Timer.Close();
					TextCodeBtnIsEnabled = true;
					SmsCodeTxt = "获取验证码";
					loginUserPhone.IsUserNameValidate = true;
				}
				else
				{
					Timer.Close();
					TextCodeBtnIsEnabled = true;
					SmsCodeTxt = "获取验证码";
					loginUserPhone.IsUserNameValidate = true;
				}
				return;
			}

			if (UserList.Count == 0 && token == null)
			{
				loginUserPhone.isValidate = false;
				loginUserPhone.TxtCode = "";
				Timer.Close();
				TextCodeBtnIsEnabled = true;
				SmsCodeTxt = "获取验证码";
				loginUserPhone.IsUserNameValidate = true;

				ConfirmSwitch CSwindow = new ConfirmSwitch();
				CSwindow.Owner = AppViewModel.loginWindow;
				CSwindow.txt.Text = "该手机未绑定用户， 是否切换到账号登录？";
				CSwindow.ShowDialog();
				if (CSwindow.IsConfirm)
				{
					IsScanLogin = false;
					IsAccountLogin = true;
				}
				return;
			}


			//账户处理展示
			string tokenId = null;
			if (UserList.Count > 1)
			{
				SelectAccountLogin accountWindow = new SelectAccountLogin(UserList);
				accountWindow.Owner = AppViewModel.loginWindow;
				AppViewModel.loginWindow.Hide();
				accountWindow.ShowDialog();
				AppViewModel.loginWindow.Show();

				if (accountWindow.SelectedLoginUser != null)
				{
					// This route sends the chosen userId, while the scan route uses tokenId.
					tokenId = accountWindow.SelectedLoginUser.userId;

					isSucc = await Task.Run<bool>(() =>
					{
						return HttpEngine.loginApi.LoginByPhone(loginUserPhone.UserName, loginUserPhone.TxtCode, out UserList, out token, out msg, tokenId);
					});

					if (!isSucc)
					{
						ErrInfo_PhoneLogin = msg;
						return;
					}
				}
				else
				{
					loginUserPhone.isValidate = false;
					loginUserPhone.TxtCode = "";
					Timer.Close();
					TextCodeBtnIsEnabled = true;
					SmsCodeTxt = "获取验证码";
					loginUserPhone.IsUserNameValidate = true;
					return;
				}
			}

			if (!string.IsNullOrEmpty(token))
			{

				LoginAsync(true, token);
			}
		}

		/// <summary>
		/// 是否锁定获取验证码按钮
		/// </summary>
		public bool TextCodeBtnIsEnabled
		{
			get
			{
				return _TextCodeBtnIsEnabled;
			}
			set
			{
				_TextCodeBtnIsEnabled = value;
				RaisePropertyChanged(() => TextCodeBtnIsEnabled);
			}
		}

		/// <summary>
		/// Sends the SMS on the UI thread. An unbound phone, recognised by the exact message or by
		/// ErrCode "1002", brings up the switch prompt. Success locks the phone field and starts a
		/// 60-second countdown.
		/// </summary>
		public ICommand GetSmsCodeCmd
		{
			get
			{
				return new RelayCommand(() =>
				{
					ErrInfo_PhoneLogin = "";
					string msg;
					string ErrCode;
					bool isSucc = HttpEngine.loginApi.SendSMS(loginUserPhone.UserName, out msg, out ErrCode);

					if (!isSucc)
					{
						if (msg == "该手机未绑定用户，请使用账号登录")
						{
							loginUserPhone.isValidate = false;
							loginUserPhone.TxtCode = "";
							Timer.Close();
							TextCodeBtnIsEnabled = true;
							SmsCodeTxt = "获取验证码";
							loginUserPhone.IsUserNameValidate = true;

							ConfirmSwitch CSwindow = new ConfirmSwitch();
							CSwindow.Owner = AppViewModel.loginWindow;
							CSwindow.txt.Text = "该手机未绑定用户， 是否切换到账号登录？";
							CSwindow.ShowDialog();
							if (CSwindow.IsConfirm)
							{
								IsScanLogin = false;
								IsAccountLogin = true;
							}
						}
						else
						{
							ErrInfo_PhoneLogin = msg;

							if (ErrCode.ToString() == "1002")//账号未绑定用户的情况
							{
								loginUserPhone.isValidate = false;
								loginUserPhone.TxtCode = "";
								ConfirmSwitch CSwindow = new ConfirmSwitch();
								CSwindow.Owner = AppViewModel.loginWindow;
								CSwindow.txt.Text = "该手机未绑定用户， 是否切换到账号登录？";
								CSwindow.ShowDialog();
								if (CSwindow.IsConfirm)
								{
									IsScanLogin = false;
									IsAccountLogin = true;
								}
							}
						}
						return;
					}

					// Removing the handler before adding it keeps a single subscription across
					// repeated sends.
					Timer.Elapsed -= Timer_Elapsed;
					Timer.Elapsed += Timer_Elapsed;
					loginUserPhone.IsUserNameValidate = false;
					SmsCodeTxt = "60S后重试";
					count = 60;
					Timer.Start();
				});
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread once per second and updates bound text through BeginInvoke.
		/// The tick that sees count equal to 1 stops the timer and restores the button. The text
		/// lambda reads count when the dispatcher runs it, which may be after the decrement below.
		/// </summary>
		private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (count == 1)
			{
				Timer.Close();
				System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					TextCodeBtnIsEnabled = true;
					SmsCodeTxt = "获取验证码";
					loginUserPhone.IsUserNameValidate = true;
				}));
			}
			else
			{
				System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					SmsCodeTxt = Math.Abs(count).ToString() + "S后重试";
				}));
			}
			count--;
			if (count < 0)
				count = 60;
		}

		/// <summary>
		/// Seconds left before another code may be requested; it is reset to 60 by each send.
		/// </summary>
		private int count = 60;

		public string _SmsCodeTxt = "获取验证码";

		/// <summary>
		/// 验证码文本框状态
		/// </summary>
		public string SmsCodeTxt
		{
			get
			{
				return _SmsCodeTxt;
			}
			set
			{
				_SmsCodeTxt = value;
				RaisePropertyChanged(() => SmsCodeTxt);
			}
		}



		#endregion

		#region 视图控件定义
		private FrameWindow InfoModifiedWindow;
		public FrameWindow NewStudentIDcardWindow;
		private FrameWindow User_ProtocolWindow;
		private FrameWindow PrivatePorotolWindow;
		private FrameWindow ForgetPWDWindow;

		/// <summary>
		/// Overwritten by FurtherLogin before it is used in the completion URL.
		/// </summary>
		private string modifyCode = "111";

		/// <summary>
		/// 二维码刷新（加载）
		/// </summary>
		public bool _QrCodeLoading;

		/// <summary>
		///  登录历史级联选择框所选
		/// </summary>
		private UcListComboBoxItem _UserLogsSelectedItem;

		/// <summary>
		/// 判断是否更新，点击更新按钮
		/// </summary>
		private bool _UpdateSeeVisible;

		/// <summary>
		/// 登录历史隐藏或展开
		/// </summary>
		private bool _OpenUserListVisible;

		/// <summary>
		/// 登录历史按钮show/hide
		/// </summary>
		private bool _BtnOpenUserListVisible;

		/// <summary>
		/// 密码show/hide
		/// </summary>
		private bool _BtnShowPswChecked;

		/// <summary>
		/// System.Timers.Timer with a 1000 ms interval that repeats until closed, driving the SMS
		/// countdown in Timer_Elapsed.
		/// </summary>
		public Timer Timer = new Timer(1000);
		private bool _TextCodeBtnIsEnabled = true;

		/// <summary>
		/// 账户是否输入的是手机号
		/// </summary>
		private bool _IsAccountIsPhone;
		#endregion

		/// <summary>
		/// Backing list for the saved-account dropdown, filled by GetRecordedUserInfo and shrunk by
		/// RemoveUserList.
		/// </summary>
		public ObservableCollection<UcListComboBoxItem> _DisplayUserLogs = new ObservableCollection<UcListComboBoxItem>();
	}

	/// <summary>
	/// Wechat is 0, the default value, so a new view model starts in Wechat mode, which matches the
	/// default tip text.
	/// </summary>
	public enum QRCodeMode
	{
		Wechat = 0,
		QQ
	}
}
