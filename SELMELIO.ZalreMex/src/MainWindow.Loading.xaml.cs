/*
 * Partial MainWindow code that places, moves, removes and reloads user annotations in the textbook
 * reader, and sets the window up and handles title-bar buttons. The annotation methods parse a
 * user resource's comma-separated OriTreePos string. They map its page index to a reader page
 * number through DicPageNumByIndex, then call into ucTBReader. ReloadFDFData clears the user note
 * and line annotations and imports the textbook's FDF file, with the reader's create, modify and
 * delete handlers detached while it runs. The constructor builds the view model and browser, and
 * Window_Loaded runs Init, which wires callbacks, events and the tray icon and then branches on
 * IsOnline.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using System.IO;
using System.Web;

using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.TextbookUtils;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.Utilities;
using SELMELIO.Enums;
using SELMELIO.Windows;

using SELMELIO.Models;
using SELMELIO.Data;
using System.Windows.Interop;
using SELMELIO.CaptureLib;
using SELMELIO.Reader.View.UserControls;
using System.Web.UI;
using System.Windows.Shell;

using SELMELIO.ZalreMex.ApplyCenter;
using System.Runtime.CompilerServices;
using IxlaNia;
using Xilium.CefGlue.WindowsForms;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so every MainWindow shares one instance; imgBtnMyCentral_Click creates it when
        /// it is null and afterwards only shows, hides or repositions it.
        /// </summary>
        private static View.InnerReaderControl.InnerReaderWindow mInnerReaderWindow = null;

        private static object cs = new object();

        /// <summary>
        /// 添加批注的方式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddUserResAnnot(UserResourceModel userRes, bool checkIsExist = false)
        {
            // Every failure path returns without a message or log entry, and exceptions go only to
            // the log, so the caller cannot tell whether an annotation was added.
            try
            {
                if (userRes == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(userRes.OriTreePos))
                {
                    return;
                }

                // OriTreePos is read as comma-separated fields: field 1 is the page index and
                // fields 2 to 5 are the rectangle. Field 0 is not read here. For example,
                // "a,3,10.5,20,30.5,40" gives page index 3 and rectangle (10.5, 20, 30.5, 40).
                var strPos = userRes.OriTreePos.Split(',');

                // Fewer than six fields means there is no full rectangle, so nothing is added or
                // moved.
                if (strPos.Length < 6)
                {
                    return;
                }

                float fXPos = 0, fAPos = 0, fY2Pos = 0, fA2Pos = 0;

                // float.TryParse uses the current culture, so the decimal separator in OriTreePos
                // must match it or the method quietly returns.
                if (!float.TryParse(strPos[2], out fXPos) ||
                    !float.TryParse(strPos[3], out fAPos) ||
                    !float.TryParse(strPos[4], out fY2Pos) ||
                    !float.TryParse(strPos[5], out fA2Pos))
                {
                    return;
                }


                int nRealPageIndex;

                if (!int.TryParse(strPos[1], out nRealPageIndex))
                {
                    return;
                }

                // The stored value is a page index that is turned into the reader's page number
                // here; an index missing from the map drops the resource.
                if (DicPageNumByIndex == null || !DicPageNumByIndex.ContainsKey(nRealPageIndex))
                {
                    return;
                }

                var nRealPageNumber = DicPageNumByIndex[nRealPageIndex];

                // With checkIsExist, an annotation already on the page whose JSON contents carry
                // the same Id is moved to the new rectangle instead of being added a second time.
                if (checkIsExist)
                {
                    // BeginInvoke only queues ShowPopText on the UI thread, so the popup appears
                    // after this method has returned, whichever way it ends.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowPopText();
                    }));

                    //------存在则更新位置---------//
                    var pPageAnnt = ucTBReader.ucReader.GetPageAnnots(nRealPageNumber);

                    if (pPageAnnt != null)
                    {
                        var nAnnotCount = pPageAnnt.GetAnnotsCount();

                        for (int i = 0; i < nAnnotCount; i++)
                        {
                            var pAnnot = pPageAnnt.GetAnnot(i);

                            AnnotContentModel pContentModel = null;

                            // Annotations whose contents are not valid AnnotContentModel JSON are
                            // skipped rather than ending the search.
                            try
                            {
                                pContentModel = mJsonOper.JsonsDeserialize<AnnotContentModel>(pAnnot?.GetContents());
                            }
                            catch
                            {
                                continue;
                            }

                            if ((pAnnot != null) && (pContentModel != null) && (pContentModel.Id == userRes.ID))
                            {
                                // After the first match the rectangle is updated and the method
                                // returns, so AddUserRes below is never reached for a resource
                                // already on the page.
                                pAnnot.SetRect(fXPos, fAPos, fY2Pos, fA2Pos);

                                return;
                            }
                        }
                    }
                }

                // Reached when checkIsExist is false or when no annotation on the page matched the
                // resource Id.
                ucTBReader.AddUserRes(nRealPageNumber, userRes, false);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("AddUserResAnnot" + ex.ToString());
            }
        }




        /// <summary>
        /// 根据用户资源删除批注
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveUserAnnotByModel(UserResourceModel userResModel)
        {
            // Removal works by position, not by resource Id: whatever annotation lies at the
            // resource's stored point on that page is deleted.
            try
            {
                if (userResModel == null || string.IsNullOrEmpty(userResModel.OriTreePos))
                {
                    return;
                }

                // Uses the same OriTreePos layout as AddUserResAnnot but needs only four fields,
                // because only the page index and the first two coordinates are read.
                var strRectInfo = userResModel.OriTreePos.Split(',');

                if (strRectInfo == null || strRectInfo.Length < 4)
                {
                    return;
                }

                int nRealPageIndex;

                if (!int.TryParse(strRectInfo[1], out nRealPageIndex) || !DicPageNumByIndex.ContainsKey(nRealPageIndex))
                {
                    return;
                }

                var nRealPageNumber = DicPageNumByIndex[nRealPageIndex];

                float fXPos = 0, fAPos = 0;

                if (!float.TryParse(strRectInfo[2], out fXPos) || !float.TryParse(strRectInfo[3], out fAPos))
                {
                    return;
                }

                // Fields 2 and 3 give the point passed to DelAnnotByPoint; for example,
                // "a,3,10.5,20" deletes at (10.5, 20) on the page mapped from index 3.
                ucTBReader.ucReader.DelAnnotByPoint(nRealPageNumber, fXPos, fAPos);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("RemoveUserAnnotByModel" + ex.ToString());
            }
        }

        /// <summary>
        /// 重新加载FDF批注文件数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReloadFDFData(string strUserID, string strTextBookID)
        {
            // A document with no pages returns before the handlers are touched, so the early
            // return needs no cleanup.
            var nPageCount = ucTBReader.ucReader.GetPDFPageCount();

            if (nPageCount < 1)
            {
                return;
            }

            //清除所有的用户批注备注勾选标注对象(下载)
            var pTypeLst = new List<string>
            {
                AnnotDefaultCode.TYPE_USER_NOTE, AnnotDefaultCode.TYPE_USER_NOTE_SHARE, AnnotDefaultCode.TYPE_USER_LINE, AnnotDefaultCode.TYPE_USER_LINE_SHARE
            };

            try
            {
                // The create, modify and delete handlers are detached so the bulk removal and the
                // import below run without reaching them.
                ucTBReader.ucReader.OnAnnotModified -= UcTBReader_OnAnnotModified;
                ucTBReader.ucReader.OnAnnotCreated -= UcTBReader_OnAnnotCreated;
                ucTBReader.ucReader.OnAnnotDeleted -= UcTBReader_OnAnnotDeleted;

                // Clears the personal and shared note and line types on every page index, so
                // annotations from an earlier load do not stay behind after the import.
                for (int nPageIndex = 0; nPageIndex < nPageCount; nPageIndex++)
                {
                    ucTBReader.RemoveUserAnnotByIndex(nPageIndex, pTypeLst);
                }

                // With a missing user or textbook ID the page stays cleared and nothing is
                // imported; the finally block still reattaches the handlers.
                if (string.IsNullOrEmpty(strUserID) || string.IsNullOrEmpty(strTextBookID))
                {
                    return;
                }

                // Yields "<annotation folder for this user and textbook>\<textbookID>.fdf"; if
                // that file is absent the reader is left with no user annotations.
                var strFdfFilePath = Path.Combine(UtilityHelper.GetAnnotFolderPath(strUserID, strTextBookID), strTextBookID + ".fdf");

                if (File.Exists(strFdfFilePath))
                {
                    ucTBReader.ucReader.ImportAnnotsFromFDFFile(strFdfFilePath);
                }
            }
            catch (Exception ie)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("ReloadFDFData" + ie.ToString());
            }
            finally
            {
                // Each handler is removed before it is added. Removing a handler that is not
                // attached does nothing, so each one ends up attached exactly once, even if an
                // exception came before or during the detaching above.
                ucTBReader.ucReader.OnAnnotModified -= UcTBReader_OnAnnotModified;
                ucTBReader.ucReader.OnAnnotCreated -= UcTBReader_OnAnnotCreated;
                ucTBReader.ucReader.OnAnnotDeleted -= UcTBReader_OnAnnotDeleted;
                ucTBReader.ucReader.OnAnnotModified += UcTBReader_OnAnnotModified;
                ucTBReader.ucReader.OnAnnotCreated += UcTBReader_OnAnnotCreated;
                ucTBReader.ucReader.OnAnnotDeleted += UcTBReader_OnAnnotDeleted;
            }
        }

        /// <summary>
        /// 导出用户选中页批注文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ExportFDFbyIndex(int nIndex, string strFilePath)
        {
            // Any exception from the reader is logged and turned into false, so callers see only a
            // success flag.
            try
            {
                return ucTBReader.ucReader.ExportAnnotsToFDFFileEx(nIndex, strFilePath);
            }
            catch (Exception ie)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("ExportFDFbyIndex" + ie.ToString());

                return false;
            }
        }

        /// <summary>
        /// 导入用户选中页批注文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ImportFDFbyIndex(int nIndex, string strFilePath)
        {
            try
            {
                // FdfEditFlg is set before the import and stays true even when the import returns
                // false or throws.
                FdfEditFlg = true;
                return ucTBReader.ucReader.ImportAnnotsFromFDFFileEx(nIndex, strFilePath);
            }
            catch (Exception ie)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("ImportFDFbyIndex" + ie.ToString());

                return false;
            }
        }


        /// <summary>
        /// 用户资源管家对象
        /// </summary>
        private UserResourceDataAccess mUserResDAOper = new UserResourceDataAccess();

        /// <summary>
        /// 用户资源管理器
        /// </summary>
        private UserResourcesManager mUserResOper = UserResourcesManager.Instance;

        /// <summary>
        /// 应用中心相关帮助类
        /// </summary>
        private AppCenterHelper mAppCenterHelper = new AppCenterHelper();

        /// <summary>
        /// 页面滚动触发
        /// </summary>
        public event SELMELIO.Utilities.EventHandler<object> OnPageIndexChanged;

        private string mSubscribeUserID = "";

        /// <summary>
        /// 用户设置备份里面的教材ID
        /// </summary>
        private string currenttbid = "";

        /// <summary>
        /// 教材下载成功后传入数据交互层的教材ID
        /// </summary>
        private string textbookID;

        /// <summary>
        /// 教材下载成功后传入数据交互层的教材ID
        /// </summary>
        public string TextbookID
        {
            get { return textbookID; }
            set { textbookID = value; }
        }

        /// <summary>
        /// 教材数据访问
        /// </summary>
        private SELMELIO.CalveNix.TextbooksDataAccess tbDA = new SELMELIO.CalveNix.TextbooksDataAccess();
        private object objLock = new object();

        //教材下载成功后传入数据交互层的教材名称
        private string textbookName;

        /// <summary>
        /// 教材下载成功后传入数据交互层的教材名称
        /// </summary>
        public string TextbookName
        {
            get { return textbookName; }
            set { textbookName = value; }
        }

        /// <summary>
        /// 教读目录树的类型
        /// </summary>
        public static TocNavigateType TocNavigateType = TocNavigateType.TextbookType;

        /// <summary>
        /// Read-only static access to mMainBrowser, the browser created by InitMainBrowser in the
        /// constructor.
        /// </summary>
        public static CefWebBrowser MainBrowser
        {
            get
            {
                return mMainBrowser;
            }
        }

        /// <summary>
        /// 是否在线
        /// </summary>
        /// 
        private bool isOnline = false;
        /// <summary>
        /// Init reads this value on Loaded, so it must be set before the window loads for the
        /// online branch to run; it defaults to false, which selects the offline branch.
        /// </summary>
        public bool IsOnline
        {
            get { return isOnline; }
            set { isOnline = value; }
        }

        /// <summary>
        /// 当前阅读器中加载的教材我的资源数据 2015.12.22修改为所有教材资源集合
        /// </summary>
        public List<UserResourceModel> TotalUserResourcesList = new List<UserResourceModel>();


        /// <summary>
        /// 上传帮助类
        /// </summary>
        private UpLoadHelper mUploadOper = new UpLoadHelper();


        /// <summary>
        /// 图片缩放类
        /// </summary>
        private ReducedImage mReduceImageOper = new ReducedImage();

        /// <summary>
        /// 索引列表
        /// </summary>
        private Dictionary<int, int> mDicIndexByPageNnum = new Dictionary<int, int>();

        /// <summary>
        /// 索引列表 2
        /// </summary>
        private Dictionary<int, int> mDicPageNumByIndex = new Dictionary<int, int>();

        /// <summary>
        /// 单页面资源下载状况
        /// </summary>
        private Dictionary<int, int> mDicPageResourceDownloadStatus = new Dictionary<int, int>();


        /// <summary>
        /// 获取批注拖动开始时的页面索引
        /// </summary>
        private int mAnnotDragSPage = -1;

        private bool bChangePageCloseResWinFlg = true;

        /// <summary>
        /// 课本相关的操作工具 2016.01.12
        /// </summary>
        private TextBookTool mTBToolInfo = new TextBookTool();


        /// <summary>
        /// The view model is set as DataContext before the browser is initialised, so bindings
        /// already have a source when InitMainBrowser runs.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            mMainVM = new MainWindowViewModel();
            this.DataContext = mMainVM;
            InitMainBrowser();
        }


        /// <summary>
        /// 窗体加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // An exception partway through Init is only logged; the steps after it do not run, but
            // the window stays open.
            try
            {
                Init();
            }
            catch (Exception ie)
            {
                LogHelper.Instance.Error("初始化失败：" + ie.ToString());
            }
        }

        /// <summary>
        /// AppDomain base directories normally end with a backslash, so this yields
        /// "&lt;base&gt;tools\Images\".
        /// </summary>
        string imagePath = string.Format(@"{0}tools\Images\", System.AppDomain.CurrentDomain.BaseDirectory);
        List<System.Windows.Controls.Image> imagelist = new List<System.Windows.Controls.Image>();

        private YsResourcesDataAccess ysDA = new YsResourcesDataAccess();

        /// <summary>
        /// 初始化各个控件、协助类
        /// </summary>
        private void Init()
        {

            // Init runs from Loaded, not from the constructor, because the hook below needs the
            // window handle.
            this.Title = ApplicationConsts.SELMELIO_PRODUCT_NAME_RECITE;
            // WindowInteropHelper.Handle is zero until the window's source exists, so this hook
            // can only be added once the window has loaded; WndProc then sees every window
            // message.
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(new HwndSourceHook(WndProc));
            mBookResHelper = new BookResHelper(this);

            // 我的中心按钮显隐2016.01.07
            ucTeacherTitle.btnMyCentral.Visibility = System.Windows.Visibility.Collapsed;
            // The login, logout and phone-binding callbacks are assigned before the control events
            // are registered, so they are in place when the first user action arrives.
            loginControl.LoginSuccessCallBack = new LoginSuccess(LoginSuccessCallBack);
            loginControl.ExitLoginCallBack = new ExitLogin(ExitLoginCallBack);
            loginControl.BindingPhoneCallBack = new BindingPhone(BindingPhoneCallBack);
            RegisterControlEvent();



            // The log cleanup is started without waiting for it, so Init goes on at once.
            LogHelper.DeleteExpiredLogFilesAsync();

            InitNotifyIcon();


            InitNotDownloadResPop(resourceNotDownloadPop);
            string strVersion = GetVersion();
            settingcontrol.lblVersion.Text = "当前版本：" + strVersion;

            // Offline, the browser host is hidden and MyNews opens modally; ShowDialog blocks Init
            // until that dialog is closed.
            if (!IsOnline)
            {
                this.wfhMainBrowser.Visibility = System.Windows.Visibility.Collapsed;

                MyNews mn = new MyNews();
                mn.Owner = this;
                mn.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                mn.ShowDialog();
            }
            else
            {
                // Online, constants and textbook info are refreshed asynchronously and not
                // awaited, so Init returns while both updates may still be running.
                ConstDatasHelper mConstDataHelper = new ConstDatasHelper();
                mConstDataHelper.UpdateConstsAsync();

                TextBookInfoDataHelper mTextBookInfoDataHelper = new TextBookInfoDataHelper();
                mTextBookInfoDataHelper.UpdatTextBookInfoAsync();

            }
        }

        /// <summary>
        /// 注册Control控件事件
        /// </summary>
        private void RegisterControlEvent()
        {
            // The main menu is registered first, then the title-bar handlers, and then the reader,
            // SDK, sync-worker and toolbar set-up.
            RegisterMainMenu();
            //title 双击事件 / 2016
            ucTeacherTitle.PreviewMouseDown += UcTeacherTitle_PreviewMouseDown; ;
            ucTeacherTitle.MouseDown += ucTeacherTitle_MouseDown;
            ucTeacherTitle.MouseDoubleClick += ucTeacherTitle_MouseDoubleClick;
            ucTeacherTitle.btnClose.Click += new System.Windows.RoutedEventHandler(imgBtnClose_Click);
            ucTeacherTitle.btnMaximized.Click += new System.Windows.RoutedEventHandler(imgBtnMaximized_Click);
            ucTeacherTitle.btnMinimized.Click += new System.Windows.RoutedEventHandler(imgBtnMinimized_Click);
            ucTeacherTitle.btnMyCentral.Click += new System.Windows.RoutedEventHandler(imgBtnMyCentral_Click);
            ucTeacherTitle.btnMyCentral.PreviewMouseDoubleClick += ImgBtnMyCentral_PreviewMouseDoubleClick;
            ucTeacherTitle.btnMessage.Click += new System.Windows.RoutedEventHandler(imgBtnMessage_Click);
            ucTeacherTitle.btnSetting.Click += new System.Windows.RoutedEventHandler(imgBtnSetting_Click);
            ucTeacherTitle.elpsLogo.MouseLeftButtonUp += ElpsLogo_MouseLeftButtonUp;
            ucTeacherTitle.btnDownloadTray.Click += new System.Windows.RoutedEventHandler(ImgBtnDownloadTray_Click);
            ucTeacherTitle.btnUserName.Click += new RoutedEventHandler(btnUserName_Click);

            // 给选中批注窗体的事件赋值
            InitReaderContexMenuEvent();
            InitSDKEvent();
            InitSyncUserResWorker();
            InitInitToolBarThread();
            // The popups are anchored to the title-bar name text and settings button, so they open
            // next to those controls.
            this.namePopup.PlacementTarget = ucTeacherTitle.txtName;
            this.settingPopup.PlacementTarget = ucTeacherTitle.btnSetting;
            InitOpenTextbook();
            this.StateChanged += MainWindow_StateChanged;

            //窗体里的任何操作都要显示教材目录窗体
            this.LocationChanged += MainWindow_LocationChanged;

            this.SizeChanged += MainWindow_SizeChanged;

            // Closing is handled in MainWindow_Closing, which can react before the window actually
            // closes.
            this.Closing += MainWindow_Closing;

            //接收toast的方法
            MessageBus.Default.Register<ToastInfo>(this, ReceiveToastInfo, false);
        }

        /// <summary>
        /// 初始化NotifyIcon
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitNotifyIcon()
        {
            // Convert.ToBoolean(null) returns false, so a missing MinisizeToPallet key disables
            // it, while a value that is not a boolean throws out of Init and is logged by
            // Window_Loaded.
            settingcontrol.MinisizeToPallet = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["MinisizeToPallet"]);

            this.notifyIcon = new System.Windows.Forms.NotifyIcon();
            this.notifyIcon.BalloonTipText = "悦思点读APP";
            this.notifyIcon.Text = "悦思点读APP";
            // The icon is read as a pack resource from the theme assembly; if that resource cannot
            // be found, this throws and ends Init.
            this.notifyIcon.Icon = new System.Drawing.Icon(Application.GetResourceStream(new Uri(@"pack://application:,,,/SELMELIO.ZalreMex.Theme;component/assets/diandu.ico")).Stream);
            // The tray icon is created hidden, and the Open and Exit menu items and the
            // double-click handler are attached to it below.
            this.notifyIcon.Visible = false;
            //右键菜单

            System.Windows.Forms.ContextMenuStrip menux = new System.Windows.Forms.ContextMenuStrip();
            System.Windows.Forms.ToolStripMenuItem open = new System.Windows.Forms.ToolStripMenuItem();
            open.Text = "打开";
            open.Click += new EventHandler(toolStripMenuItemOpen_Click);
            System.Windows.Forms.ToolStripMenuItem close = new System.Windows.Forms.ToolStripMenuItem();
            close.Text = "退出";
            close.Click += new EventHandler(toolStripMenuItemClose_Click);
            menux.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { open, close });
            this.notifyIcon.ContextMenuStrip = menux;

            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(NotifyIcon_MouseDoubleClick);
            this.notifyIcon.ShowBalloonTip(500);
        }

        /// <summary>
        ///给教材文化资源窗体（排行榜窗体）绑定事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitTextBookOperatorWinEvent()
        {
            //移除容错
            TextBookOperatorWin.SingleInstance().PreviewMouseDown -= new System.Windows.Input.MouseButtonEventHandler(MainWindow_MouseDown);
            // Together with the removal just above, this keeps exactly one MainWindow_MouseDown
            // handler on the shared window no matter how often this method runs.
            TextBookOperatorWin.SingleInstance().PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(MainWindow_MouseDown);
            //阅读器里的小工具点击事件
            InitReaderOperator();
            InitToolBarEvent();
        }

        /// <summary>
        /// 添加主阅读器右键相关代码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitReaderContexMenuEvent()
        {
            // Routes the reader's annotation context-menu actions (closed, delete, download,
            // rename, sync) to this window's handlers.
            ucTBReader.CmAnnotClosed += new SELMELIO.Utilities.EventHandler<RoutedEventArgs>(cmAnnot_Closed);
            ucTBReader.AnnotDeleteClick += new SELMELIO.Utilities.EventHandler<RoutedEventArgs>(miAnnotDelete_Click);
            ucTBReader.AnnotDownloadClick += new SELMELIO.Utilities.EventHandler<RoutedEventArgs>(miAnnotDownload_Click);
            ucTBReader.AnnotReameClick += new SELMELIO.Utilities.EventHandler<RoutedEventArgs>(miAnnotRename_Click);
            ucTBReader.AnnotSyncClick += new SELMELIO.Utilities.EventHandler<RoutedEventArgs>(miAnnotSync_Click);
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgBtnSetting_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips the popup between open and closed, and the click is recorded with
            // the tracker.
            settingPopup.IsOpen = !settingPopup.IsOpen;
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = ActionId.Click,
                Passive = ActivityPassive.Active,
                FromPos = "mainwindow.btnSetting"
            });
        }

        private void imgBtnMessage_Click(object sender, RoutedEventArgs e)
        {
            // An open book needs confirmation; cancelling leaves the book open and does not
            // navigate, while confirming calls CloseBook(true) before going to the news page.
            if (BookIsOpen())
            {
                var messageBoxResult = CustomMessageBox.Question(ApplicationConsts.EXIT_MESSAGE, "关闭教材", "取消");
                if (!messageBoxResult)
                {
                    return;
                }
                CloseBook(true);
            }
            ClientNavigateTo(MainMenuEnums.NewInfo);
        }

        /// <summary>
        /// 我的中心按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgBtnMyCentral_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Logged-in users toggle the shared inner reader window, and everyone else is sent
                // to the MyCentral page; the click is tracked in both cases.
                if (CommonParamter.Instance.IsLogin)
                {
                    // On first use the window is created, positioned and shown, then loads its
                    // data; on later clicks it is repositioned and toggled, and it reloads its
                    // current data only when shown again.
                    if (mInnerReaderWindow == null)
                    {
                        InitInnerReaderWindow();
                        //设置自动位置
                        AutoSetInnerReaderWindowPos();

                        //显示内网资源窗体
                        ShowInnerReaderWindow();

                        mInnerReaderWindow?.LoadMyResData();
                    }
                    else
                    {
                        AutoSetInnerReaderWindowPos();

                        if (mInnerReaderWindow.Visibility == Visibility.Visible)
                        {
                            mInnerReaderWindow.Hide();
                        }
                        else
                        {
                            ShowInnerReaderWindow();

                            mInnerReaderWindow.ReLoadCurData();
                        }
                    }

                }
                else
                {
                    ClientNavigateTo(MainMenuEnums.MyCentral);
                }
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = ActionId.Click,
                    Passive = ActivityPassive.Active,
                    FromPos = "mainwindow.btnMyCentral"
                });
            }
            catch (Exception ie)
            {
                LogHelper.Instance.Error("我的资源中心显示出错：" + ie.ToString());
            }
        }

        /// <summary>
        ///预览鼠标双击 event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgBtnMyCentral_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marks the double click as handled so that it stops at this button.
            e.Handled = true;
        }

        //退出操作确定操作提示
        #region
        /// <summary>
        /// 关闭操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgBtnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The exit prompt is shown modelessly and topmost after the mask window appears;
            // ExitWindow runs only through the dialog's callback.
            ExitTip dialog = new ExitTip();
            TextBookMaskWindow.SingleInstance().ShowTextBookMask();
            dialog.Owner = this;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ExitHandleCallBack = new ExitHandle(ExitWindow);
            dialog.IsOnline = this.IsOnline;
            dialog.Topmost = true;
            dialog.Show();
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = ActionId.Click,
                Passive = ActivityPassive.Active,
                FromPos = "mainwindow.btnClose"
            });
        }
        #endregion

        private void imgBtnMaximized_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only Maximized switches back to Normal, so any other state, including Minimized,
            // becomes Maximized.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
            }
            else
            {

                this.WindowState = System.Windows.WindowState.Maximized;
            }
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = ActionId.Click,
                Passive = ActivityPassive.Active,
                FromPos = "mainwindow.btnMaximized"
            });
        }

    }
}
