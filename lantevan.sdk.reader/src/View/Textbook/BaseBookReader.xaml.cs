/*
 * Hosts an e-textbook in a borderless, maximised WPF window around a PDF reader control. At
 * construction it builds the content, wires message-bus handlers, the resource helper, document
 * open/close events and a tool-catalogue sync. The PDF component can be loaded early by showing
 * the window off-screen at 1×1 pixels and hiding it again. ShowBookWin later maximises the window
 * and opens the book, limited either to a few pages around the initial page or to a chapter's page
 * range. A popup built in code warns, with a fade in and out, when a visible page's resources are
 * not downloaded. Helpers add image annotations built from resource position strings and remove
 * annotations by type, resource type or id.
 */
using SELMELIO.Controls.Enums;
using IxlaNia;
using SELMELIO.Data;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.View;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using lantevan.sdk.models;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Common.Package;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using ChaptersInfo = lantevan.sdk.reader.Lesson.Prepare.Models.ChaptersInfo;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.TextbookUtils.PdfComment;
using lantevan.sdk.reader.View.TextbookAnswer;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Common;
using lantevan.sdk.utility.Interfaces;
using lantevan.sdk.utility.View;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace lantevan.sdk.reader.View.Textbook {
	public partial class BaseBookReader : Window {
		/// <summary>
		/// Keyed weakly by window: an entry does not keep its window alive and goes away once that
		/// window is collected.
		/// </summary>
		private ConditionalWeakTable<Window, WinStateInfo> dicLastWinState = new ConditionalWeakTable<Window, WinStateInfo>();

		/// <summary>
		/// Backing field of the static Instance property, shared by every reader; whichever code
		/// sets Instance last wins. The constructor does not set it.
		/// </summary>
		private static BaseBookReader mTextBookReader;

		protected TextbookCore mTextbookCore;

		/// <summary>The PDF view inside mTextbookCore (set by InitBookContent).</summary>
		public SELMELIO.Reader.View.UserControls.Reader ucReader;

		public TextbookViewModel mTextBookReaderVM = new TextbookViewModel();

		protected JsonHelper mJsHelper = new JsonHelper();

		protected UserResourceDataAccess mUserResourceDA = new UserResourceDataAccess();

		protected bool mIsPdfSdkLoaded;

		public BookResHelper mBookResHelper;

		private TextbookHelper mTextbookHelper;

		/// <summary>
		/// Upper page bound of a limited open, set by LimitPageRange or taken from a chapter's
		/// EndIndex.
		/// </summary>
		protected int mLimitMaxPageNum;

		/// <summary>
		/// Lower page bound of a limited open, set by LimitPageRange (never below 1 there) or taken
		/// from a chapter's StartIndex.
		/// </summary>
		protected int mLimitMinPageNum;

		/// <summary>
		/// Read by the AppOffline handler: the expiry message and exit happen only when this is
		/// set.
		/// </summary>
		private bool isBookOpened;

		/// <summary>
		/// Set to true by ShowBookWin(List). The AppOffline handler polls it every 500 ms and waits
		/// until it turns false before acting.
		/// </summary>
		public bool IsBookOpening;

		private uint mMsgVoiceTestCloseInt;

		private string mMsgVoiceTestClose;

		private const string mSepFunc = "??<*>()??";

		private const string mSepParam = "&&<*>&&";

		private AddCardDataWindow mAddResWin;

		private double mScreenWidth = SystemParameters.PrimaryScreenWidth;

		private double mScreenHeight = SystemParameters.PrimaryScreenHeight;

		private ResMarkWindow mResMarkViewer;

		private UserResourcesManager mUserResOper = UserResourcesManager.Instance;

		private UserResourceDataAccess mUserResDAOper = new UserResourceDataAccess();

		private int pdfOffsetXValue = 0;

		private int pdfOffsetYValue = 0;

		private int marginXOffset;

		private ImageBrush DefaultReaderCoreBG;

		private SolidColorBrush TempReaderCoreBG;

		private double scale = 1.0;

		private double tempScale = 0.0;

		private bool isUserClose;

		private Thickness tempThickness;

		private int leftTopPageIndex;

		private int rightBottomIndex;

		private double offsetPageX;

		private double auditRight;

		private double auditTop;

		private Tuple<int, int, PDFAnnot> auditTempAnnotInfo;

		private Dictionary<int, string> PageImageDic = new Dictionary<int, string>();

		private System.Timers.Timer Test_MonitorError;

		private ConcurrentQueue<AnnotContentModel> Test_ResourceQueue;

		private ConcurrentQueue<int> Test_PageQueue;

		private PaintBrushInfo mPaintBrushInfo;

		private Dictionary<string, TextbookUtils.PdfComment.CommentProperty> mDefaultProperties = new Dictionary<string, TextbookUtils.PdfComment.CommentProperty>();

		private Dictionary<string, TextbookUtils.PdfComment.CommentProperty> mBackupProperteis = new Dictionary<string, TextbookUtils.PdfComment.CommentProperty>();

		protected WhiteBoardWin mWhiteBoardWin;

		public Action<FillRectDataRoot, ChaptersInfo> SavedDynamicClips;

		public Action<BookResAnalyticsData> ClosedDynamicClips;

		public Action OpenedDynamicClips;

		public Action OpenedStaticClips;

		public Action<FillRectDataRoot, ChaptersInfo> SavedStaticClips;

		public Action<BookResAnalyticsData> ClosedStaticClips;

		private AnswerTextInputWindow mAnswerTextInputWin;

		private TopicResourceModel mMatchingData;

		private TopicResourceDataAccess mTopicResourceDA = new TopicResourceDataAccess();

		private TopicAnswerDataAccess mTopicAnswerDA = new TopicAnswerDataAccess();

		private TopicAnswerVersionDataAccess mTopicAnswerVersionDA = new TopicAnswerVersionDataAccess();

		public bool FdfEditFlg;

		public Dictionary<string, string> mDicTextFieldEdit = new Dictionary<string, string>();

		public ConcurrentDictionary<string, object> DicInputTopicLogoAnnoeName = new ConcurrentDictionary<string, object>();

		private PDFAnnot mAnnotDragInstance;

		private AnnotContentModel mAnnotContentDragInstance;

		private int mAnnotDragSPage;

		private int mAnnotDragIndex;

		private int mTouchUpFlg;

		private System.Drawing.PointF mTouchStartPoint;

		private const int PAGEING_DELTA = 80;

		private bool isSelectText;

		private bool IsLeftMouseDown;

		private bool EntryTouch;

		private Thread th;

		private ConcurrentDictionary<int, ConcurrentDictionary<string, AnnotTooltipModel>> mInnerAnnotTooltipList = new ConcurrentDictionary<int, ConcurrentDictionary<string, AnnotTooltipModel>>();

		private bool mIsDocOpen;

		private bool isHotWaring;

		private BackgroundWorker mSyncUserResWorker;

		private bool mCreatNote;

		private double offsetX = 0.0;

		private double offsetY = 0.0;

		private System.Drawing.Point mAnnotDragDownPoint = new System.Drawing.Point(0, 0);

		private bool mAnnotIsInDrag;

		private string mDragResId;

		private AnnotContentModel mDataInstance;

		private EmbededPlayManager mEmbededPlayManager;

		private string mOnAnnotLBtnDownDragResId;

		private PDFAnnot dragUserAnnot;

		private PDFAnnot openAnnot;

		private bool isStartToSelect;

		private string mNoteResId;

		private NoteNormalWindow noteWin;

		private ResourcesDataAccess mResourcesDataAccess = new ResourcesDataAccess();

		private bool mIsUserDataFolderHandled;

		private bool mIsUserDataLinkExist;

		private readonly object mObjLock = new object();

		private PackageResDownloader mResDownloader;

		private string _coursePageId;

		private bool isOpening;

		private object downloadLocker = "download";

		private bool mShowErrInfo;

		private Dictionary<int, int> mDicIndexByPageNnum;

		private Dictionary<int, int> mDicPageNumByIndex;

		private List<int> mlstPageNum;

		private BackgroundWorker mOpenTextBook;

		private OperateRecordHelper mRecordOper = new OperateRecordHelper();

		private DateTime mLastInteractiveTime;

		/// <summary>
		/// Page the book opens near. Its default of 0 gives LimitPageRange a range of 1 to 5.
		/// </summary>
		private int mInitPageNum = 0;

		private ConcurrentDictionary<int, List<PdfAnnotPoint>> mDicPageHotPoint = new ConcurrentDictionary<int, List<PdfAnnotPoint>>();

		private int InitZoomLevel = 0;

		/// <summary>
		/// Download status per page number. SetResNotDownloadPopStatus treats only 0 as "not
		/// downloaded"; pages missing from the map count as -1.
		/// </summary>
		private Dictionary<int, int> mDicPageResourceDownloadStatus = new Dictionary<int, int>();

		private ResourcesDataAccess mResDA = new ResourcesDataAccess();

		private TextBookTool mTBToolInfo;

		private int mSidebarPageNum;

		private bool mIsOnAction;

		public TextbookOverlay mTextbookOverlay;

		public LessonControllerOverlay mLessonControllerOverlay;

		public TextbookBaseToolBar mBookToolBar;

		private TextBookControllerControl textBookControllerControl;

		private AuditResourcesWindow mAuditResourcesWindow;

		private const double mResPageWidth = 850.0;

		private const double mResPageHeight = 620.0;

		private const double mPageTop = 0.0;

		private const double mPageRightMagin = 40.0;

		private Tuple<int, NgRes> auditNGResInfo;

		private Storyboard storyResNotDownload;

		private double defaultSacle = 0.0;

		private double currentSacle = 0.0;

		protected BackgroundWorker mHotZoneSwitch;

		protected BackgroundWorker mSysncBookWorker;

		protected BackgroundWorker mImportResWorker;

		private ImportUserResesManager mPortBookOper;

		private ProgressBox mPrgBox;

		private List<UserResourceModel> mlstFinishedUpload;

		internal Action<bool> WhenHistoryUserDataSyncCompletedHandler;

		private Win7Helper win7Helper;

		public bool IsJournal { get; set; }

		public static BaseBookReader Instance {
			get {
				return mTextBookReader;
			}
			set {
				mTextBookReader = value;
			}
		}

		public SortMyTextBook SortMyTextBookCallBack {
			get;
			set;
		}

		public UpdateMyTextBookOpenTime UpdateMyTextBookOpenTimeCallBack {
			get;
			set;
		}

		public SetOwnerVisibility SetOwnerVisibilityCallBack {
			get;
			set;
		}

		public NotifyOpenBookReuslt NotifyOpenBookReusltCallBack {
			get;
			set;
		}

		/// <summary>
		/// Defaults to true until the host sets it.
		/// </summary>
		public bool IsOnline { get; set; } = true;

		public string UserId { get; set; }

		public string TextbookID { get; set; }

		public string TextbookName { get; set; }

		public event EventHandler OnCloseBook;

		public event EventHandler OnMinimizeClick;

		public bool OpenBookWithLimit {
			get;
			private set;
		}

		public bool OpenBookPage { get; set; }

		/// <summary>
		/// Write-only. It must be set before ShowBookWin, because LimitPageRange reads the backing
		/// field there.
		/// </summary>
		public int InitPageNum {
			set {
				mInitPageNum = value;
			}
		}

		public bool IsDocOpened { get; set; }

		public TextbookHelper TextbookHelper {
			get {
				return mTextbookHelper;
			}
		}

		public IDataStatistic DataStatistic { get; set; }

		public TopTitleUserControl TopTitleUserControl { get; set; }

		/// <summary>
		/// The order matters. InitBookContent must run first, because the popup, the overlay wiring
		/// and the ucReader subscriptions below all use the content it creates. InitTextbookOverlay
		/// must come before BookResHelper, which is handed the overlay.
		/// </summary>
		public BaseBookReader() {
			base.Title = "电子课本";
			base.WindowStyle = WindowStyle.None;
			base.ResizeMode = ResizeMode.NoResize;
			base.ShowInTaskbar = false;
			base.Loaded += Textbook_Loaded;
			base.Closing += Textbook_Closing;
			base.SourceInitialized += Window_SourceInitialized;
			// Pack URI to the icon embedded in the assembly's resources; BitmapFrame.Create
			// decodes it for the window icon.
			Uri iconUri = new Uri("pack://application:,,,/lantevan.sdk.reader;component/czpt.ico", UriKind.RelativeOrAbsolute);
			base.Icon = BitmapFrame.Create(iconUri);
			InitBookContent();
			InitResNotDownloadPop();
			InitBookContentEvent();
			// Unregistering before registering keeps this window from getting each message twice
			// if registration ever runs again for it. The token limits toasts to the inner-book
			// channel.
			MessageBus.Default.Unregister<ToastInfo>(this, SdkConstants.MESSAGEBUS_TOKEN_INNERBOOK);
			MessageBus.Default.Register<ToastInfo>(this, SdkConstants.MESSAGEBUS_TOKEN_INNERBOOK, ShowToastInfo);
			MessageBus.Default.Unregister<SdkMessage>(this);
			MessageBus.Default.Register<SdkMessage>(this, HandleSdkMessage);
			InitTextbookOverlay();
			mBookResHelper = new BookResHelper(mTextbookOverlay);
			mBookResHelper.CommonCloseExMehtod += CloseCommonFunc;
			// Each handler is removed before it is added, so a second wiring never stacks
			// duplicate calls.
			mBookResHelper.OpenResMethod2 -= OpenResMethod2;
			mBookResHelper.OpenResMethod2 += OpenResMethod2;
			mBookResHelper.CloseExMehtod -= CloseResMethod;
			mBookResHelper.CloseExMehtod += CloseResMethod;
			mBookResHelper.CloseResMethod = HandleResClosed;
			InitOpenTextbookThread();
			// Same remove-then-add pattern for the PDF control's document events.
			ucReader.OnDocumentClose -= PdfSDK_OnDocumentClose;
			ucReader.OnDocumentOpen -= PdfSDK_OnDocumentOpen;
			ucReader.OnDocumentClose += PdfSDK_OnDocumentClose;
			ucReader.OnDocumentOpen += PdfSDK_OnDocumentOpen;
			PreviewMouseMove += BaseBookReader_PreviewMouseMove;
			AppUpdateHelper.Instance.OnSyncCompleted += Instance_OnSyncCompleted;
			// The tool catalogue is synced once the reader listens for it; the tools menu is rebuilt then.
			TaskEx.Run(() => AppUpdateHelper.Instance.SyncSvrInfoToLocal());
		}

		/// <summary>
		/// Maps the kind of object being closed to a statistics call. 动画, 例题, 视频 and 音频 share
		/// CloseCommonRes, 课件 goes to CloseKeJian and 工具 to CloseTool. Other kinds record nothing,
		/// and a null DataStatistic records nothing either.
		/// </summary>
		private void CloseCommonFunc(string objId, WindowObjectType objType) {
			switch (objType) {
			case WindowObjectType.动画:
			case WindowObjectType.例题:
			case WindowObjectType.视频:
			case WindowObjectType.音频:
				DataStatistic?.CloseCommonRes(objId, "");
				break;
			case WindowObjectType.课件:
				DataStatistic?.CloseKeJian(objId, "");
				break;
			case WindowObjectType.工具:
				DataStatistic?.CloseTool(objId);
				break;
			}
		}

		/// <summary>
		/// The sync may finish on a worker thread, so the toolbar refresh is queued on the
		/// dispatcher. The null check covers the toolbar not existing yet.
		/// </summary>
		private void Instance_OnSyncCompleted(object sender, EventArgs e) {
			Dispatcher.BeginInvoke((Action)delegate {
				mBookToolBar?.GetToolsModelData();
			});
		}

		/// <summary>
		/// When the pointer comes within 2 pixels of the window's top edge, the overlay's title bar
		/// is shown. This does not happen in SDK mode.
		/// </summary>
		private void BaseBookReader_PreviewMouseMove(object sender, MouseEventArgs e) {
			if (e.GetPosition(this).Y < 2.0) {
				if (CommonParamter.Instance.IsSdk) {
					return;
				}
				Dispatcher.Invoke((Action)delegate {
					mTextbookOverlay.ShowTopTitle();
				});
			}
		}

		/// <summary>
		/// Acts only in the 字典词典 project branch and ignores null messages.
		/// </summary>
		private void HandleSdkMessage(SdkMessage message) {
			if (SdkConstants.PROJECT_BRANCH_TYPE != ProjectBranchEnum.字典词典) {
				return;
			}
			if (message == null) {
				return;
			}
			switch (message.Command) {
			// Every handler is detached before it is attached, so repeated StartToAudit messages
			// leave one subscription each. A fresh AuditResourcesWindow is created each time.
			case SdkCommand.StartToAudit:
				Dispatcher.Invoke((Action)delegate {
					mBookToolBar?.ChanageAuditBtnState();
					if (CommonParamter.Instance.IsInternalUse) {
						mBookResHelper.OpenResExMehtod -= OpenResMethod;
						mBookResHelper.OpenResExMehtod += OpenResMethod;
						AuditingHelper.AuditingResultEvnetHandler -= AuditingResult;
						AuditingHelper.AuditingResultEvnetHandler += AuditingResult;
						mAuditResourcesWindow = new AuditResourcesWindow();
						AuditingHelper.AuditingAllPagePassResultEvnetHandler = GetAllPageResult;
						mTextBookReaderVM.WhenDataBackErrorHandler = ShowGetBookStateDataError;
					}
				});
				break;
			case SdkCommand.AppOffline:
				// Runs on a background thread so the polling sleep never blocks the UI. Once no
				// book is opening, and only if one is open, it shows the re-login notice and exits
				// the book on the UI thread.
				ThreadEx.Run(delegate {
					while (IsBookOpening) {
						Thread.Sleep(500);
					}
					if (isBookOpened) {
						Dispatcher.Invoke((Action)delegate {
							CustomMessageBox.Info("登录已过期或在其它电脑登录，请重新登录。", "确定", "", Application.Current.MainWindow, WindowStartupLocation.CenterOwner);
							TextbookOverlay_OnExit(null, null);
						});
					}
				});
				break;
			}
		}

		/// <summary>
		/// Queued at Background priority. It registers the PDF component, then shows the window at
		/// 1×1 pixels at (-100, -100), so it is realised but not seen, and hides it at once. WPF
		/// makes the first window created in an application its MainWindow; if that turned out to
		/// be this reader, the property is cleared.
		/// </summary>
		public void InitPdfSdkOnStartup() {
			base.Dispatcher.BeginInvoke(new Action(delegate {
				AdminManager.Instance.RegPdfOcx();
				base.WindowStartupLocation = WindowStartupLocation.Manual;
				base.Height = 1.0;
				base.Width = 1.0;
				base.Left = -100.0;
				base.Top = -100.0;
				base.ShowInTaskbar = false;
				base.Show();
				HideBookWin();
				if (Application.Current.MainWindow == this) {
					Application.Current.MainWindow = null;
				}
			}), DispatcherPriority.Background);
		}

		/// <summary>
		/// Sets the limit and page flags first, because ShowBookWin reads state that depends on
		/// them.
		/// </summary>
		public virtual void ShowBookWinLimit(List<UserResourceModel> userResList = null, bool isLimit = false, bool isOpenBookPage = false) {
			OpenBookWithLimit = isLimit;
			OpenBookPage = isOpenBookPage;
			ShowBookWin(userResList);
		}

		/// <summary>
		/// If the PDF component is not loaded, it reports failure through the callback, shows a
		/// message and stops. Otherwise it marks the book as opening, maximises at (0, 0),
		/// recomputes the page range, starts the open and shows the window. The owner is hidden
		/// afterwards at Send priority. Any exception is reported through the callback and logged,
		/// not rethrown.
		/// </summary>
		public virtual void ShowBookWin(List<UserResourceModel> userResList = null) {
			try {
				EnsurePdfSDKLoaded();
				if (!mIsPdfSdkLoaded) {
					NotifyOpenBookReusltCallBack?.Invoke(false, TextbookID, "阅读器初始化失败");
					CustomMessageBox.Info("阅读器初始化失败!", "确定", "", base.Owner, WindowStartupLocation.CenterOwner);
					return;
				}
				IsBookOpening = true;
				base.ShowInTaskbar = true;
				base.Left = 0.0;
				base.Top = 0.0;
				base.WindowState = WindowState.Maximized;
				LimitPageRange();
				InternalOpenTextbook(userResList);
				Show();
				Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)delegate {
					SetOwnerVisibilityCallBack?.Invoke(Visibility.Hidden);
				});
			} catch (Exception exception) {
				NotifyOpenBookReusltCallBack?.Invoke(false, TextbookID, "显示阅读器窗口的时候发生错误");
				LogHelper.Instance.Error($"显示阅读器窗口的时候发生错误.[Reason:{exception}]");
			}
		}

		/// <summary>
		/// Always opens in limited mode, with bounds taken from the chapter. For example,
		/// StartIndex "12" and EndIndex "20" give pages 12 to 20. A non-numeric index makes
		/// int.Parse throw, and that exception is logged. Unlike the list overload, this one
		/// neither sets IsBookOpening nor reports through NotifyOpenBookReusltCallBack.
		/// </summary>
		public virtual void ShowBookWin(ChaptersModel chaptersModel) {
			try {
				OpenBookWithLimit = true;
				EnsurePdfSDKLoaded();
				if (!mIsPdfSdkLoaded) {
					CustomMessageBox.Info("阅读器初始化失败!", "确定", "", base.Owner, WindowStartupLocation.CenterOwner);
				} else {
					base.ShowInTaskbar = true;
					base.WindowState = WindowState.Maximized;
					mLimitMinPageNum = int.Parse(chaptersModel.StartIndex);
					mLimitMaxPageNum = int.Parse(chaptersModel.EndIndex);
					Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)delegate {
						// Queued, so the Show call below runs before the book starts opening.
						InternalOpenTextbook(null);
					});
					Show();
				}
			} catch (Exception exception) {
				LogHelper.Instance.Error($"显示阅读器窗口的时候发生错误.[Reason:{exception}]");
			}
		}

		/// <summary>
		/// Keeps five pages on each side of the initial page, with the lower bound floored at 1. An
		/// initial page of 20 gives 15 to 25. An initial page of 3 gives a maximum of 8, and since
		/// 3 - 5 = -2 is not positive, the minimum is 1.
		/// </summary>
		public virtual void LimitPageRange() {
			mLimitMaxPageNum = mInitPageNum + 5;
			mLimitMinPageNum = ((mInitPageNum - 5 <= 0) ? 1 : (mInitPageNum - 5));
		}

		/// <summary>
		/// Makes the owner visible again before hiding the overlays and this window. It then
		/// detaches the owners so the hidden windows no longer follow them. Failures are only
		/// logged.
		/// </summary>
		protected virtual void HideBookWin() {
			try {
				SetOwnerVisibilityCallBack?.Invoke(Visibility.Visible);
				mLessonControllerOverlay.Hide();
				mTextbookOverlay?.Hide();
				mTextbookOverlay.Owner = null;
				Hide();
				base.Owner = null;
			} catch (Exception exception) {
				LogHelper.Instance.Error($"隐藏阅读器窗口的时候发生错误.[Reason:{exception}]");
			}
		}

		/// <summary>
		/// 资源未下载提示窗: the window is built in code, so is its popup; it sits in the book
		/// content, where Window.GetWindow finds the reader.
		/// </summary>
		public Popup ResNotDownloadPop { get; private set; }

		/// <summary>
		/// The popup lives inside the book content's base grid, so InitBookContent must have run.
		/// With no PlacementTarget set, WPF centres the popup on its parent, the grid.
		/// </summary>
		private void InitResNotDownloadPop() {
			Button btnGotoDownload = new Button { Content = "去下载", Margin = new Thickness(4) };
			Button btnCancel = new Button { Content = "取消", Margin = new Thickness(4) };
			btnGotoDownload.Click += btnGotoDownload_Click;
			btnCancel.Click += btnCancel_Click;
			StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			buttons.Children.Add(btnGotoDownload);
			buttons.Children.Add(btnCancel);
			StackPanel panel = new StackPanel();
			panel.Children.Add(new TextBlock { Text = "本页资源还未下载，是否前往下载？", Margin = new Thickness(0, 0, 0, 8) });
			panel.Children.Add(buttons);
			ResNotDownloadPop = new Popup {
				Placement = PlacementMode.Center,
				AllowsTransparency = true,
				Child = new Border { Background = Brushes.White, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Padding = new Thickness(12), Child = panel }
			};
			mTextbookCore.baseGrid.Children.Add(ResNotDownloadPop);
		}

		/// <summary>
		/// 资源没有下载弹出提示窗
		/// </summary>
		public void ShowResNotDownloadPop() {
			// Stops any running fade and closes the popup before opening it again, so a repeated
			// call restarts the five-second cycle instead of overlapping it. The storyboard
			// animates the popup's border, and its Completed handler closes the popup.
			ResetResNotDownloadAnimation();
			HideResNotDownloadPop();
			if (!ResNotDownloadPop.IsOpen) {
				ResNotDownloadPop.IsOpen = true;
			}
			storyResNotDownload.Begin(ResNotDownloadPop.Child as FrameworkElement);
		}

		/// <summary>
		/// 隐藏资源没有下载弹出提示窗
		/// </summary>
		public void HideResNotDownloadPop() {
			HidePop(ResNotDownloadPop);
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e) {
			HideResNotDownloadPop();
		}

		/// <summary>"去下载": the reader's download list.</summary>
		private void btnGotoDownload_Click(object sender, RoutedEventArgs e) {
			// Deferred on the dispatcher, so the click handler returns before the download list
			// opens and the popup closes.
			base.Dispatcher.BeginInvoke(new Action(() => {
				ShowDownloadList();
				HideResNotDownloadPop();
			}));
		}

		/// <summary>
		/// 重置资源未下载动画效果
		/// </summary>
		private void ResetResNotDownloadAnimation() {
			// The Completed handler is detached before Stop and attached again afterwards. That
			// keeps exactly one subscription however often the popup is shown. The storyboard
			// itself is built only on first use.
			if (storyResNotDownload != null) {
				storyResNotDownload.Completed -= StoryResNotDownloadOnCompleted;
				storyResNotDownload.Stop();
			} else {
				storyResNotDownload = GetResNotDownloadPopupAnimation();
			}
			storyResNotDownload.Completed += StoryResNotDownloadOnCompleted;
		}

		private void StoryResNotDownloadOnCompleted(object sender, EventArgs eventArgs) {
			HideResNotDownloadPop();
		}

		/// <summary>
		/// 获取资源未下载的动画效果
		/// </summary>
		private Storyboard GetResNotDownloadPopupAnimation() {
			// Timeline: opacity rises from 0 to 1 over seconds 0 to 2 and holds at 1. It then
			// falls from 1 to 0 over seconds 3 to 5, where the later animation takes over the same
			// property. Completed fires at 5 s and closes the popup.
			Storyboard storyboard = new Storyboard();
			DoubleAnimation opacity = new DoubleAnimation { From = 0.0, To = 1.0, BeginTime = TimeSpan.FromSeconds(0), Duration = TimeSpan.FromSeconds(2) };
			Storyboard.SetTargetProperty(opacity, new PropertyPath("Opacity"));
			storyboard.Children.Add(opacity);
			DoubleAnimation closeOpacity = new DoubleAnimation { From = 1.0, To = 0.0, BeginTime = TimeSpan.FromSeconds(3), Duration = TimeSpan.FromSeconds(2) };
			Storyboard.SetTargetProperty(closeOpacity, new PropertyPath("Opacity"));
			storyboard.Children.Add(closeOpacity);
			return storyboard;
		}

		/// <summary>
		/// 隐藏Popup(如果Popup未关闭则关闭,否则直接返回)
		/// </summary>
		private void HidePop(Popup popup) {
			// Calls made off the UI thread are re-run synchronously on it. Closing an already
			// closed popup is skipped.
			if (!base.Dispatcher.CheckAccess()) {
				base.Dispatcher.Invoke(new Action(() => HidePop(popup)));
			} else if (popup.IsOpen) {
				popup.IsOpen = false;
			}
		}

		/// <summary>
		/// The host hands in the popup (ResNotDownloadPop) once: it is placed again whenever its
		/// window moves, resizes or changes activation.
		/// </summary>
		public void InitNotDownloadResPop(Popup popup) {
			// GetWindow gives null when the popup is not yet in a window's tree, and then nothing
			// is subscribed. The handlers are lambdas that cannot be removed, so each extra call
			// adds another set.
			Window currentWindow = Window.GetWindow(popup);
			if (currentWindow != null) {
				currentWindow.LocationChanged += (sender, args) => RedrawPopup(popup);
				currentWindow.SizeChanged += (sender, args) => RedrawPopup(popup);
				currentWindow.Activated += (sender, args) => RedrawPopup(popup);
				currentWindow.Deactivated += (sender, args) => RedrawPopup(popup);
			}
		}

		/// <summary>
		/// 刷新页面
		/// </summary>
		private void RedrawPopup(Popup popup) {
			// Nudging the offset by one and setting it back makes WPF place the popup again.
			double offset = popup.HorizontalOffset;
			popup.HorizontalOffset = offset + 1;
			popup.HorizontalOffset = offset;
		}

		/// <summary>
		/// 设置做提示窗口
		/// </summary>
		private void SetResNotDownloadPopStatus() {
			// A status of 0 on either visible page shows the warning. Page numbers not in the
			// status map give -1, and so does -1 for a missing right page.
			if (GetSingPageResDownloadStatus(mTextbookHelper.GetCurPageNum()) == 0
				|| GetSingPageResDownloadStatus(mTextbookHelper.GetDoubleRightPageNum()) == 0) {
				ShowResNotDownloadPop();
			} else {
				HideResNotDownloadPop();
			}
		}

		/// <summary>
		/// 获取下载状态: -1 when the page has no recorded status; only 0 means not downloaded.
		/// </summary>
		private int GetSingPageResDownloadStatus(int pageNum) {
			return mDicPageResourceDownloadStatus.TryGetValue(pageNum, out int statusCode) ? statusCode : -1;
		}

		/// <summary>
		/// Creates the content control and makes it the window content. It keeps the grid's
		/// original image background the first time only, and exposes the content's PDF view as
		/// ucReader.
		/// </summary>
		private void InitBookContent() {
			mTextbookCore = new TextbookCore();
			base.Content = mTextbookCore;
			if (DefaultReaderCoreBG == null) {
				DefaultReaderCoreBG = (mTextbookCore.baseGrid.Background as ImageBrush);
			}
			ucReader = mTextbookCore.ucReader;
		}

		protected virtual ContentControl CreateReaderTitleController() {
			return null;
		}

		private void InitBookContentEvent() {
			base.StateChanged += BaseBookReader_StateChanged;
		}

		/// <summary>
		/// Off the UI thread it re-enters itself through Invoke. The big-size flag and the toast
		/// therefore always run on the UI thread, over the content's target grid.
		/// </summary>
		internal void ShowToastInfo(ToastInfo info) {
			if (base.Dispatcher.CheckAccess()) {
				info.BigSize = true;
				ToastWin.ShowAsyncToaster(mTextbookCore.gridTarget, info, true);
			} else {
				base.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate {
					ShowToastInfo(info);
				});
			}
		}

		/// <summary>
		/// OriTreePos is comma-separated and needs at least six fields, of which fields 2 to 5 are
		/// read as left, top, right and bottom. For example, "a,b,10,20,110,60" gives a rectangle
		/// from (10, 20) to (110, 60). Entries that are null, have no position, have too few fields
		/// or fail float parsing are skipped.
		/// </summary>
		private void AddNQResList(List<ResourcesModel> lstRes, string strBookID, int nPageNum, int nPageIndex) {
			if (lstRes != null && lstRes.Count != 0) {
				foreach (ResourcesModel resDto in lstRes) {
					if (resDto == null || string.IsNullOrEmpty(resDto.OriTreePos)) {
						continue;
					}
					string[] posFields = resDto.OriTreePos.Split(',');
					if (posFields.Length >= 6
						&& MathConverter.TryObjectToFloat(posFields[2], out float left)
						&& MathConverter.TryObjectToFloat(posFields[3], out float top)
						&& MathConverter.TryObjectToFloat(posFields[4], out float right)
						&& MathConverter.TryObjectToFloat(posFields[5], out float bottom)) {
						string pngPath = string.Empty;
						ResTypeEnums typeByInteger = ResTypeEnums.图片;
						// LinkType picks the icon. Type 1 uses one chosen by file format, type 2 a
						// text icon in the link colour, and type 3 a rectangle, which also marks
						// the annotation as a hyperlink. Any other value keeps an empty icon path
						// and the picture type.
						switch (resDto.LinkType) {
						case 1:
							pngPath = LantevanPathHelper.GetImagePath(resDto.FileFormat, true, true);
							break;
						case 2:
							pngPath = LantevanPathHelper.GetTxtImagePath(resDto.LinkColor.ToString());
							break;
						case 3:
							pngPath = LantevanPathHelper.GetRectangleImagePath();
							typeByInteger = ResTypeEnums.超链接;
							break;
						}
						// HTML resources keep their parent folder in the path, because the page
						// sits inside a folder of its own. For example, ...\abc\index.html gives
						// "abc\index.html". Other formats keep only the file name.
						string filePath = resDto.FileFormat.EndsWith("html", StringComparison.CurrentCultureIgnoreCase) ? (Path.GetFileName(Path.GetDirectoryName(resDto.FilePath)) + "\\" + Path.GetFileName(resDto.FilePath)) : Path.GetFileName(resDto.FilePath);
						AnnotContentModel annotObj = new AnnotContentModel {
							Id = resDto.ResID,
							ResType = (int)typeByInteger,
							FilePath = filePath,
							Title = resDto.Title,
							TurnPageInfo = resDto.TurnPage,
							GotoPageIndex = -1,
							PageNum = resDto.PageNum
						};
						// The model is stored as JSON in the annotation's contents;
						// RemoveUserAnnotByIndex deserialises the same model to filter by ResType.
						string strContent = mJsHelper.SerializeString(annotObj);
						// The annotation is added through the dispatcher, so this loop can run on
						// a worker thread. Each queued call captures that iteration's own
						// rectangle, path and content.
						Dispatcher.BeginInvoke((Action)delegate {
							ucReader.AddImageAnnot(pngPath, left, top, right, bottom, strContent, nPageIndex, "");
						});
					}
				}
			}
		}

		/// <summary>
		/// A null or empty list does nothing; otherwise each entry goes through AddUserRes with the
		/// same page index.
		/// </summary>
		private void AddUserResList(List<UserResourceModel> lstUserRes, string strBookID, int nPageNum, int nPageIndex) {
			if (lstUserRes != null && lstUserRes.Count != 0) {
				foreach (UserResourceModel userRes in lstUserRes) {
					AddUserRes(nPageIndex, userRes);
				}
			}
		}

		private void AddUserRes(int nPageIndex, UserResourceModel userResMdl) {
		}

		/// <summary>
		/// Makes up to three attempts. An exception on attempts 1 and 2 starts a new attempt. On
		/// the third it is rethrown to the outer catch, which logs it and returns false. It also
		/// returns false when the page has no annotation collection.
		/// </summary>
		private bool RemoveUserAnnotByIndex(int nPageIndex, List<string> lstType, List<int> lstResType = null) {
			try {
				for (int retryCount = 1; retryCount <= 3; retryCount++) {
					try {
						ucReader.SetPDFFocus();
						PDFPageAnnots pageADT = ucReader.GetPageAnnots(nPageIndex);
						if (pageADT == null) {
							return false;
						}
						// Walks from the last index down, so removing an annotation never shifts
						// the ones still to be visited. With five annotations, removing index 3
						// leaves indices 0 to 2 unchanged.
						for (int i = pageADT.GetAnnotsCount() - 1; i >= 0; i--) {
							PDFAnnot annot = pageADT.GetAnnot(i);
							if (annot == null) {
								continue;
							}
							// A null or empty type list matches every subtype, and likewise a null
							// or empty resource-type list skips the contents check. Annotations
							// whose contents do not deserialise are left in place.
							if (lstType != null && lstType.Count > 0 && !lstType.Contains(annot.GetSubType())) {
								continue;
							}
							if (lstResType != null && lstResType.Count > 0) {
								AnnotContentModel tempModel = null;
								try {
									tempModel = mJsHelper.JsonsDeserialize<AnnotContentModel>(annot.GetContents());
								} catch {
									continue;
								}
								if (tempModel == null || !lstResType.Contains(tempModel.ResType)) {
									continue;
								}
							}
							// The lock is cleared before removal.
							annot.Locked = false;
							pageADT.RemoveAnnot(annot);
						}
						return true;
					} catch (Exception) {
						if (retryCount == 3) {
							throw;
						}
					}
				}
				return false;
			} catch (Exception ex) {
				LogHelper.Instance.Error("删除锚点错误！【RemoveUserAnnotByIndex(int nPageIndex,List<string> lstType,string strValue)】。" + ex);
				return false;
			}
		}

		/// <summary>
		/// Exports only when the page map exists, an edit is pending and a book ID is set. The
		/// previous file is deleted first. The edit flag is cleared only after a successful export,
		/// so a failed export is attempted again on the next call.
		/// </summary>
		private void ExportFdfInfo(string strUserID) {
			if (DicIndexByPageNum == null || !FdfEditFlg || string.IsNullOrEmpty(TextbookID)) {
				return;
			}
			string pdfName = LantevanPathHelper.GetFDFTempName(TextbookID);
			string annotFolder = LantevanPathHelper.GetAnnotFolderPath(strUserID, TextbookID);
			if (!Directory.Exists(annotFolder)) {
				Directory.CreateDirectory(annotFolder);
			}
			string fdfFile = Path.Combine(annotFolder, pdfName);
			UtilityHelper.DelFile(fdfFile);
			try {
				ucReader.ExportAnnotsToFDFFile(fdfFile);
				FdfEditFlg = false;
			} catch (Exception e) {
				LogHelper.Instance.Error("导出fdf失败[ExportFdfInfo]！" + e);
			}
		}

		private void ReloadUserRes() {
		}

		/// <summary>
		/// Wraps the resource's book and tree code in a ChaptersInfo and passes it to the
		/// collection view model under the "默认" group. Null input is ignored, and failures are only
		/// logged.
		/// </summary>
		public void AddUserResAnnot(UserResourceModel userRes, bool checkIsExist = false) {
			try {
				if (userRes == null) {
					return;
				}
				ChaptersInfo chaptersInfo = new ChaptersInfo {
					BookId = userRes.Tbid,
					BookName = userRes.TbName,
					ChaptersId = new List<string> {
						userRes.OriTreeCode
					}
				};
				MyCollectionViewModel.Instance.AddUserResource(userRes, chaptersInfo, "", "默认");
			} catch (Exception ex) {
				LogHelper.Instance.Error("添加用户资源锚点失败！[AddUserResAnnot]" + ex);
			}
		}

		/// <summary>
		/// Needs at least four fields in OriTreePos. Field 1 is the page number, which must be a
		/// key in DicPageNumByIndex, and fields 2 and 3 must parse as floats. For example,
		/// "x,12,100.5,200" looks up page 12 to get the index, then removes by ID. Any failed check
		/// simply returns.
		/// </summary>
		public void RemoveUserAnnotByModel(UserResourceModel userResModel) {
			try {
				if (userResModel == null || string.IsNullOrEmpty(userResModel.OriTreePos)) {
					return;
				}
				string[] tempStrs = userResModel.OriTreePos.Split(',');
				if (tempStrs == null || tempStrs.Length < 4) {
					return;
				}
				if (!int.TryParse(tempStrs[1], out var nPageNumTemp) || !DicPageNumByIndex.ContainsKey(nPageNumTemp)) {
					return;
				}
				int nPageIndex = DicPageNumByIndex[nPageNumTemp];
				if (float.TryParse(tempStrs[2], out var _) && float.TryParse(tempStrs[3], out var _)) {
					RemoveUserResByID(nPageIndex, userResModel.ID);
				}
			} catch (Exception ex) {
				LogHelper.Instance.Error("根据用户资源model删除锚点失败[RemoveUserAnnotByModel]！" + ex);
			}
		}

		/// <summary>
		/// Passes the result of the PDF control's delete-by-ID straight back to the caller.
		/// </summary>
		public bool RemoveUserResByID(int nPageIndex, string strid) {
			return ucReader.DelImageAnnotByID(nPageIndex, strid);
		}
	}
}
