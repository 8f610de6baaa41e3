/*
 * Handles text commands that reach the main window as WM_COPYDATA messages and routes each one to
 * the matching UI or login action. WndProc copies the message's data structure, takes its lpData
 * string and passes it to SwitchMessages, which splits it at "&09&" into a command key and an
 * argument block, then splits the arguments at "*#**". Each case checks the argument count before
 * calling a handler, and unknown keys are only logged. Handlers share the CommonParamter.Instance
 * singleton, the LoginViewModel behind loginControl, the menu models of ucMainMenu and the
 * mResPreviewWebBrowser field. Several handlers also record tracker events through
 * TrackerManager.Tracker.
 */
using SELMELIO.Cef.Utils;
using SELMELIO.Data;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.ApplyCenter;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Controls;
using CfgHelper = SELMELIO.ZalreMex.Common.ConfigHelper;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex
{   
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Win32 WM_COPYDATA message id; WndProc acts on this message and ignores all others.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;

        private void WebNavigate(MainMenuEnums menuIndex)
        {
            // When there is no connection, the user sees a notice and the method returns before
            // any panel is switched or any tracker event is sent.
            if (!CommonParamter.Instance.GetInternetState) {
                CustomMessageBox.Info("请检查网路连接", "提示信息", "", null);
                return;
            }
            // Hides the native user controls and shows the browser host, so the web page is the
            // only visible content area.
            this.ucMyResources.Visibility = Visibility.Hidden;
            this.ucMyTextBooks.Visibility = Visibility.Hidden;
            this.wfhMainBrowser.Visibility = Visibility.Visible;
            this.ucSchollRegion.Visibility = Visibility.Hidden;
            this.ucBeautifulRecite.Visibility = Visibility.Hidden;
            // The page URL is built from the enum's integer value, so the numeric values of
            // MainMenuEnums must stay in step with ExplorerHelper.CreateWebUrlByIndex.
            ShowMainBrowser( true, ExplorerHelper.CreateWebUrlByIndex((Int32) menuIndex));
            var x_currentPageMenu = string.Empty;
            // Maps the menu to the ActionId label used by analytics; several labels differ from
            // the enum names (MyTextBooks gives "Appreciate", MyResources gives "Teacher"). A menu
            // value with no case still sends the event, with an empty ActionId.
            switch (menuIndex)
            {
                case MainMenuEnums.Recite:
                    x_currentPageMenu = "Theme.Recite";
                    break;
                case MainMenuEnums.Schoolction:
                    x_currentPageMenu = "Schoolction";
                    break;
                case MainMenuEnums.PreSchool:
                    x_currentPageMenu = "PreSchool";
                    break;
                case MainMenuEnums.Literacy:
                    x_currentPageMenu = "Literacy";
                    break;
                case MainMenuEnums.Knowledge:
                    x_currentPageMenu = "Knowledge";
                    break;
                case MainMenuEnums.MyTextBooks:
                    x_currentPageMenu = "Appreciate";
                    break;
                case MainMenuEnums.MyResources:
                    x_currentPageMenu = "Teacher";
                    break;
                case MainMenuEnums.MyBnuSelf:
                    x_currentPageMenu = "BnuSelf";
                    break;
            }
            // 埋点记录
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = x_currentPageMenu,
                Passive = "movePage",
                FromPos = "MainMenu"
            });
        }

        /// <summary>
        /// 个人中心的上传文件操作，会把.data文件名刷新在这里
        /// </summary>
        public void RefreshLoginUserDatas()
        {
            //主要刷新我的课本/资源
            this.ucMyTextBooks.RefreshTBList();
        }
        #region 基础
        /// <summary>
        /// Hook to receive Windows messages
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="msg">Message routing</param>
        /// <param name="lParam">Message parameter</param>
        /// <param name="wParam"> Message parameter</param>
        /// <param name="handled">Indicates whether a message was handled</param>
        /// <returns>Pointer to a window handle</returns>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_COPYDATA:
                    // lParam points to the sender's COPYDATASTRUCT; PtrToStructure copies it into
                    // the managed CopyDataStruct so that lpData can be read as a string.
                    var cds = (CopyDataStruct)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));
                    var msgContent = cds.lpData;
                    // Window hooks run on the window's dispatcher thread, so SwitchMessages and
                    // the handlers it calls directly can touch UI elements.
                    this.SwitchMessages(msgContent);
                    break;
                default:
                    break;
            }
            return hwnd;
        }

        private void SwitchMessages(string msg)
        {
            // Null or empty payloads are ignored.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            string[] separatingStrings = {"&09&"};
            string[] paramSeparatingStrings = {"*#**"};
            // Example: "TextBookDownload&09&abc*#**2" gives key "TextBookDownload" and funcParams
            // ["abc","2"]. Only the piece after the first "&09&" is used, and text after a second
            // separator is dropped. StringSplitOptions.None keeps empty pieces, so "Key&09&"
            // yields funcParams [""], which has one element.
            string[] msgStrs = msg.Split(separatingStrings, StringSplitOptions.None);
            string key = msgStrs[0];
            // Stays null when the message has no "&09&", so every case that reads arguments checks
            // for null first, either directly or through HasParams.
            string[] funcParams = null;
            if (msgStrs.Length>1)
            {
                funcParams = msgStrs[1].Split(paramSeparatingStrings, StringSplitOptions.None);
            }
            var value = CommonParamter.Instance.LoginUserId;
            switch (key) {
                //PC登录
            case "LoginCallback":
                {
                    if (msgStrs.Length > 1)
                    {
                        // The raw text after the key is passed unsplit, so any "*#**" inside the
                        // login result stays intact.
                        mLoginOper.SaveLoginResultInfo(msgStrs[1]);
                        ClientNavigateTo(MainMenuEnums.Schoolction);
                    }
                    break;
                }
            case "TextBookDownload":
                {
                    int bookType;
                    // The second argument must parse as an integer; otherwise the command is
                    // dropped silently.
                    if (HasParams(funcParams, 2) && Int32.TryParse(funcParams[1], out bookType))
                    {
                        this.TextBookDownload(funcParams[0], bookType);
                    }
                    break;
                }
            case "SeeMyBookCallback":
                {
                    if (HasParams(funcParams, 1))
                    {
                        // The flag is set before the book is opened, so OpenBookFileByBookID runs
                        // with IsSeeMyBook already true.
                        CommonParamter.Instance.IsSeeMyBook = true;
                        this.OpenBookFileByBookID(funcParams[0], 1, CommonParamter.Instance.LoginUserId, null);
                    }
		    break;
		}
            case "ExitLogin":
                {
                    this.ExitLogin();
                    break;
                }
            case "MyResourceDownload":
                {
                    // Equivalent to HasParams(funcParams, 2): both the first and the second
                    // argument must be present.
                    if (funcParams != null && funcParams.Length > 1)
                    {
                        MyResourceDownload(funcParams[0], funcParams[1]);
                    }

                    break;
                }
            case "MessageCount":
                {
                    if (HasParams(funcParams, 1))
                    {
                        GetMessageCount(funcParams[0]);
                    }
                    break;
                }
            case "Refresh":
                {
                    // The title-button update is queued on the dispatcher with BeginInvoke, so it
                    // runs after the current message has been handled.
                    var del=new Action(()=> {
                        this.ucTeacherTitle.SetBtnsVisibleByLoginState(true);
                    });
                    this.Dispatcher.BeginInvoke(del);
                    break;
                }
            case "UserResourcePreview":
                {
                    if (HasParams(funcParams, 1))
                    {
                        UserResourcePreview(funcParams[0]);
                    }
                    break;
                }
            case "SetTopMost":
                {
                    if (HasParams(funcParams, 1))
                    {
                        SetMainWindowTopMost(funcParams[0]);
                    }
                    break;
                }
            case "OffLine":
                {
                    this.UserOffLine();
                    break;
                }
            case "ConsoleShow":
                {
                    ShowDebugWindow("");
                    break;
                }
            case "ConsoleShowA":
                {
                    if (HasParams(funcParams, 1))
                    {
                        ShowDebugWindow(funcParams[0]);
                    }
                    break;
                }
            case "ActiveMainWindow":
                {
                    this.ActiveMainWindow();
                    break;
                }
            case "NativeMsg":
                {
                    // DispatcherPriority.Send is WPF's highest priority, so this refresh goes
                    // ahead of other queued dispatcher work.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                    {
                        this.ucMyTextBooks.RefreshTBList();
                    }));
                    break;
                }
            case "Login":
                {
                    int menuIndex = 0;
                    // The parsed integer is cast straight to MainMenuEnums later on; the cast does
                    // not check that the value is a defined member.
                    if (HasParams(funcParams, 1) && Int32.TryParse(funcParams[0], out menuIndex))
                    {
                        // For menu index 2 with no phone number on record, the phone-binding view
                        // is shown instead of navigating. The role radio flags are copied from
                        // IsTeacher, and the break leaves the switch before ClientNavigateTo runs.
                        if (menuIndex == 2 && String.IsNullOrEmpty(CommonParamter.Instance.PhoneNumber))
                        {
                            var vm = this.loginControl.DataContext as ZalreMex.ViewModel.LoginViewModel;
                            vm.ResetData();
                            if (CommonParamter.Instance.IsTeacher)
                            {
                                vm.Teacher = true;
                                vm.Student = false;
                            }
                            else {
                                vm.Teacher = false;
                                vm.Student = true;
                            }
                            
                            vm.UploadPhotoVisibility = Visibility.Collapsed;
                            vm.LoginVisibility = Visibility.Collapsed;
                            vm.PhoneBindingVisibility = Visibility.Visible;
                            // Sets PreSchool as loginControl's menu value and hides the browser so
                            // that only the login control is visible.
                            this.loginControl.mainmenuenus = MainMenuEnums.PreSchool;
                            this.wfhMainBrowser.Visibility = Visibility.Collapsed;
                            this.loginControl.Visibility = Visibility.Visible;
                            break;
                        }
                        ClientNavigateTo((MainMenuEnums)menuIndex);
                    }
                    break;
                }
            case "PcLogin":
                {
                    if (HasParams(funcParams, 1))
                    {
                        PcLogin(funcParams[0]);
                    }
                    break;
                }
            //获取未下载的课本数量
            case "GetTextBooksDownloadCount":
                {
                    if (HasParams(funcParams, 1))
                    {
                        GetTextbookDownloadCount(funcParams[0]);
                    }
                    break;
                }
            //让我的课本右上角的数量加1
            case "AddDownloadNum":
                {
                    TextbookDownloadAddOne();
                    break;
                }
            //解析绑定手机号
            case "BindingPhoneCallBack":
                {
                    if (HasParams(funcParams, 1))
                    {
                        BindingPhoneCallBack(funcParams[0]);
                    }
                    break;
                }
            case "TrackerEventValue2":
                {
                    //参数：行为编号,被动方式,来源页面,模块标识,迁移描述
                    if (funcParams != null && funcParams.Length >= 5)
                    {
                        TrackerManager.Tracker.OnEvent(new EventActivity
                        {
                            ActionId = funcParams[0],
                            Passive = funcParams[1],
                            FromPos = funcParams[2],
                            Request = funcParams[3],
                            Params = funcParams[4]
                        });
                    }
                    break;
                }
            case "SelectSchoolCallback":
                {
                    // Needs at least four arguments, which are passed to loginControl in order:
                    // organisation ids, school id, school name and exit.
                    if (HasParams(funcParams, 4))
                    {
                        this.SelectSchoolCallback(funcParams[0], funcParams[1], funcParams[2], funcParams[3]);
                    }
                    break;
                }
            //下载应用到本地功能列表
            case "DownloadApplyTool":
                {
                    // Same check as HasParams(funcParams, 1); only the first argument is forwarded
                    // to the app-center helper.
                    if (funcParams!=null&&funcParams.Length>0) {
                        mAppCenterHelper.DownloadApplyTool(funcParams[0]);
                    }
                    break;
                }
            //从本地功能列表删除应用
            case "DelApplyTool":
                {
                    if (funcParams!=null&&funcParams.Length>0) {
                        mAppCenterHelper.DelApplyTool(funcParams[0]);
                    }
                    break;
                }
            default: {
                // Unrecognised keys are logged with the full raw message at debug level; nothing
                // else happens.
                LogHelper.Instance.Debug(string.Format("Recognition command UNPROCESS : {0}", msg));
                    break;
            }
        }
        }

        /// <summary>
        /// Returns true when the array exists and has at least count elements, so extra arguments
        /// are allowed. Example: ["a","b"] with count 1 is true, and null with count 1 is false.
        /// </summary>
        private static bool HasParams(string[] funcParams, int count)
        {
            return funcParams != null && funcParams.Length >= count;
        }

        private void SelectSchoolCallback(String orgIds, String schoolId, String schoolName, String exit)
        {
            this.loginControl.SelectSchoolCallback(orgIds, schoolId, schoolName, exit);
        }
        /// <summary>
        /// 接收web传递的绑定手机号
        /// </summary>
        /// <param name="phonenumber"></param>
        private void BindingPhoneCallBack(string phonenumber)
        {
            // The in-memory value is set first, so a later "Login" command with index 2 sees the
            // bound number, and then it is stored for the current LoginUserId.
            CommonParamter.Instance.PhoneNumber = phonenumber;
            UserDataAccess uda = new UserDataAccess();
            uda.UpdateUserPhoneNumber(CommonParamter.Instance.LoginUserId, phonenumber);
        }

        /// <summary>
        /// 让我的课本右上角的数量加1
        /// </summary>
        private void TextbookDownloadAddOne()
        {
            ((Storyboard)this.ucMainMenu.FindResource("MyTextBooks_DownloadNum")).Begin();
        }

        ///<summary>
        /// 退出登录
        ///</summary>
        private void ExitLogin()
        {
            (this.loginControl.DataContext as ZalreMex.ViewModel.LoginViewModel).ResetData();//退出登陆清空loginControl的数据，避免下次进入的时候有脏数据显示
            // The teardown order matters here. Menu authority and the heartbeat are removed and
            // cookies are cleared before the login flags are reset. ClientNavigateTo and
            // ReadHistory run after IsLogin and the user ids have been cleared, so they see the
            // logged-out state.
            ResetUserAuthority();
            DisposeHeartBeat();
            this.mLoginOper.SetMainTitleUser(String.Empty, "未登录");
            CookieHelper.DeleteCefCookies();
            CookieHelper.RefreshCookies();
            CommonParamter.Instance.IsLogin = false;
            CommonParamter.Instance.LoginUserId = String.Empty;
            CommonParamter.Instance.CurrentUserId = string.Empty;
            SELMELIO.ZalreMex.ViewModel.Player.PlayHistoryViewModel.Instance.ReadHistory();// 退出登录后重新读取本地试听记录
            this.ClientNavigateTo(MainMenuEnums.MyTextBooks);
            this.mLoginOper.DeleteLoginFile();
            // LoginUserName is not cleared, so the saved login info keeps the last user name
            // together with the "未登录" title and false.
            this.mLoginOper.SaveLoginInfo(CommonParamter.Instance.LoginUserName, "未登录", false);
            this.ucTeacherTitle.SetBtnsVisibleByLoginState(false);
            this.CloseInnerReaderWindow();
            // Passing "0" hides the title message badge and sets the MyBnuSelf menu NoticeCount to
            // zero.
            this.GetMessageCount("0");
            //关闭网页浏览器
            WindowMessages.SendMessage2WinByName("EXIT_WEBBROWSER_STRING", ApplicationConsts.SELMELIO_PRODUCT_NAME_RECITE);
            // Any transfers running in the shared download window are aborted before its history
            // is updated.
            DownloadResourcesWindow.GetInstance().AbortDownload();
            DownloadResourcesWindow.GetInstance().AbortUpload();
            DownloadResourcesWindow.GetInstance().UpdateHistoryData();            
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "LoginExit",
                Passive = "movePage",
                FromPos = "MainMenu"
            });
        }

        /// <summary>
        /// 退出登录重置Authority，因为场地信息跟随登录信息变化
        /// </summary>
        private void ResetUserAuthority()
        {
            var vm = this.ucMainMenu.DataContext as MainMenuViewModel;
            // The entry at position 4 is removed only when it is the WindowAndDoor page, so a
            // second call after removal leaves the list unchanged.
            if (vm != null && vm.CentreMenuLst[4].PageIndex == MainMenuEnums.WindowAndDoor)
            {
                vm.CentreMenuLst.RemoveAt(4);
            }
        }
    
        private void GetTextbookDownloadCount(string count)
        {
            // If no MyTextBooks menu item exists, the count is ignored.
            var menuItemModel = this.ucMainMenu.MyMenuLst.FirstOrDefault(x => x.PageIndex == MainMenuEnums.MyTextBooks);
            // Convert.ToInt32 returns 0 for null and throws FormatException for text that is not
            // numeric.
            if (menuItemModel != null) menuItemModel.NoticeCount = Convert.ToInt32(count);
        }

        private void PcLogin(string menutype)
        {
            // A menutype that matches none of the four values leaves loginControl.mainmenuenus as
            // it was, but the login panel is still shown.
            if (menutype == "MyTextbook")
            {
                this.loginControl.mainmenuenus = MainMenuEnums.MyTextBooks;
            }
            if (menutype == "MyResources")
            {
                this.loginControl.mainmenuenus = MainMenuEnums.MyResources;
            }
            if (menutype == "MySchool")
            {
                this.loginControl.mainmenuenus = MainMenuEnums.MyBnuSelf;
            }
            if (menutype == "Attendance")
            {
                this.loginControl.mainmenuenus = MainMenuEnums.Attendance;
            }
            this.wfhMainBrowser.Visibility = Visibility.Collapsed;
            var vm = this.loginControl.DataContext as ZalreMex.ViewModel.LoginViewModel;
            vm.ResetData();
            // mLoadConstant makes InitData run only on the first PcLogin; later calls only reset
            // the view model.
            if (!this.mLoadConstant)
            {
                vm.InitData();
                this.mLoadConstant = true;
            }
            this.loginControl.Visibility = Visibility.Visible;
            // The callback is assigned after the panel is shown, so LoginFinished is the handler
            // in place when this login completes.
            LoginFinishedCallback = LoginFinished;
        }

        /// <summary>
        /// 主界面通知踢下线
        /// </summary>
        private void UserOffLine()
        {
            // Being signed out elsewhere performs the full ExitLogin teardown first, and then
            // shows a notice owned by this window.
            this.ExitLogin();
            CustomMessageBox.Info("账号已成功登录其他设备", "提示信息", "", this);
        }

        /// <summary>
        /// 设置MainWindows是否置顶
        /// </summary>
        /// <param name="flag"></param>
        public void SetMainWindowTopMost(string flag)
        {
            // Only the exact string "0" turns topmost off; any other value, including an empty
            // string, turns it on.
            if (flag == "0")
            {
                this.Topmost = false;
            }
            else
            {
                this.Topmost = true;
            }
        }

        /// <summary>
        /// 用户资源预览
        /// </summary>
        /// <param name="Id"></param>
        public void UserResourcePreview(string Id)
        {
            // The window is created later on the dispatcher, owned by the main window and shown
            // modeless.
            Action method1 = delegate
            {
                var classResourceWin = new ClassResourceWindow();
                classResourceWin.Owner = this;
                classResourceWin.Show();
            };
            this.Dispatcher.BeginInvoke(method1);
        }

        /// <summary>
        /// 资源预览
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="strParamter"></param>
        public void ResPreview(string strUrl, string strParamter)
        {
            this.OpenResPreview(strUrl, strParamter);
        }

        private void OpenResPreview(string strUrl, string strParamter1)
        {
            string x_passive = string.Empty;
            try
            {
                // Takes the value of the first "&"-separated pair for tracking. Example:
                // "type=video&id=3" gives "type=video" and x_passive "video". Without an "=",
                // x_passive stays empty, and any exception is swallowed.
                if (!string.IsNullOrEmpty(strParamter1))
                {
                    string[] x_params = (strParamter1.Split('&'))[0].Split('=');
                    if (x_params.Length > 1)
                    {
                        x_passive = x_params[1];
                    }
                }
            }
            catch
            {
            }
            // The parameter string is appended straight after "?action" with no "=", so the
            // caller's text has to begin with whatever should follow. Example: "=1" produces
            // "...?action=1".
            string urlPath = Path.Combine(CfgHelper.WebServerUrl, strUrl);
            urlPath = urlPath + "?action" + strParamter1;

            // Any previous preview window is disposed and closed first, so only one preview exists
            // at a time.
            if (mResPreviewWebBrowser != null)
            {
                try
                {
                    this.mResPreviewWebBrowser.CefBrowser.Dispose();
                }
                catch
                { }
                // Close raises the Closed handler, which also nulls the field; the assignment on
                // the next line covers the same state explicitly.
                mResPreviewWebBrowser.Close();
                mResPreviewWebBrowser = null;
            }
            // 埋点
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "DomainResource",
                Passive = x_passive,
                FromPos = "MineClass",
                Params = string.Format(@"{{ {{ ""targeturl"": ""{0}"" }} }}", urlPath)
            });

            this.mResPreviewWebBrowser = new WebResPreviewWin(urlPath);
            // Subscribing to Closed resets the field when the user closes the preview, so the next
            // call does not try to close a dead window.
            this.mResPreviewWebBrowser.Closed += this.MResPreviewWebBrowser_Closed;
            // Startup location is Manual so the Left and Top set by ResizeWinNotOutOfScreen are
            // used. The property changes sit between BeginInit and EndInit.
            mResPreviewWebBrowser.BeginInit();
            mResPreviewWebBrowser.WindowStartupLocation = WindowStartupLocation.Manual;
            ResizeWinNotOutOfScreen(mResPreviewWebBrowser);
            mResPreviewWebBrowser.Owner = this;
            mResPreviewWebBrowser.cefBrowser.Refresh();
            mResPreviewWebBrowser.EndInit();
            // ShowDialog blocks until the preview closes, so the exit tracker event below is sent
            // only after the preview ends. The two events therefore bracket the preview.
            mResPreviewWebBrowser.ShowDialog();
            try
            {
                this.Activate();// 关闭预览窗口后，唤醒背后的MainWindow到前台，方便后序点击交互(触屏屏闪退)
                // The main browser is refreshed after the preview closes; failures here are
                // swallowed so that the exit event is still sent.
                this.RefreshBrowser();
            }
            catch
            {
            }
            // 埋点
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "DomainRes_Exit",
                Passive = x_passive,
                FromPos = "MineClass",
                Params = string.Format(@"{{ {{ ""targeturl"": ""{0}"" }} }}", urlPath)
            });
            
        }

        private void MResPreviewWebBrowser_Closed(object sender, EventArgs e)
        {
            // Clearing the reference marks that no preview is open.
            this.mResPreviewWebBrowser = null;
        }

        /// <summary>
        /// 调节窗体尺寸和位置，避免溢出屏幕
        /// </summary>
        /// <param name="win"></param>
        private void ResizeWinNotOutOfScreen(Window win) {
            if (win==null)
            {
                return;
            }
            // Converts centerGrid's top-left screen point from device pixels to WPF units, so the
            // placement below uses the same units as the window size.
            var uie = this.centerGrid;
            var VisualTransformFromDevice = VisualHelper.GetTransformFromDevice(uie);
            Point pFromScreen = uie.PointToScreen(new Point(0, 0));
            pFromScreen = VisualTransformFromDevice.Transform(pFromScreen);

            Point pRightBottom = new Point(pFromScreen.X + uie.ActualWidth, pFromScreen.Y + uie.ActualHeight);
            
            Point pRightTop = new Point(pFromScreen.X + uie.ActualWidth, pFromScreen.Y);

            // Height is the grid height minus 20. Width is 700, or the main window width minus 12
            // when the window is narrower than 700; for example, ActualWidth 650 gives 638.
            win.Height = uie.ActualHeight - 20;
            win.Width = this.ActualWidth<700? this.ActualWidth-12:700;

            // Left is half the grid's right edge minus half the width. Example: a grid at X 100
            // that is 1000 wide has its right edge at 1100, so Left = 550 − 350 = 200. Top sits 5
            // units below the grid's top.
            win.Left = pRightBottom.X/2 - win.Width / 2;
            win.Top= pRightTop.Y+5;
        }

        private void GetMessageCount(string count)
        {
            this.ucTeacherTitle.btnMessage.Number = count;
            // The string is compared as is, so only the exact text "0" hides the badge; "00" would
            // show it.
            if (this.ucTeacherTitle.btnMessage.Number == "0")
            {
                this.ucTeacherTitle.btnMessage.ShowNumber = Visibility.Hidden;
            }
            else
            {
                this.ucTeacherTitle.btnMessage.ShowNumber = Visibility.Visible;
            }
            MenuItemModel menuItemModel = this.ucMainMenu.MyMenuLst.FirstOrDefault(x => x.PageIndex == MainMenuEnums.MyBnuSelf);
            // The same count is mirrored on the MyBnuSelf menu item. Convert.ToInt32 throws for
            // text that is not numeric, after the title badge has already been updated.
            if (menuItemModel != null) menuItemModel.NoticeCount = Convert.ToInt32(count);
        }
        #endregion
    }
}
