/*
 * Runs the lifetime of a textbook in the reader window: checking whether a book is open, closing
 * it, reloading its user annotations from an FDF file, and placing resource markers on PDF pages
 * so they do not overlap. CloseBook does the teardown and needs TextbookID, the current user and
 * the open PDF to stay valid until late in its sequence. Its finally block always clears the book
 * identity and the open flag, then raises OnCloseBook. MinimizeSubWindows and RestoreSubWindows
 * share dicLastWinState. GetAnnotPosition and CheckIsOverlap share a list of image annotation
 * rectangles for one page, built only once.
 */
using SELMELIO.Data;
using IxlaNia;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.View;
using SELMELIO.LantevanUtility;
using SELMELIO.Reader.View.UserControls;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View.TextbookAnswer;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader : Window
    {
        #region Protected Method

        /// <summary>
        /// Clears the user's annotations from every page, then imports the textbook's saved FDF
        /// file from the user's annotation folder if one exists. With no pages it returns before
        /// touching the event handlers.
        /// </summary>
        private void ReloadFDFData(string strUserID, string strTextBookID)
        {
            int pageCount = ucReader.GetPDFPageCount();
            if (pageCount < 1)
            {
                return;
            }

            // The removal list is every PdfComment comment type plus "Note", so notes are removed
            // along with the other user comments.
            List<string> commentTypes = new List<string>();
            commentTypes.AddRange(TextbookUtils.PdfComment.CommentType.AllCommentTypes);
            commentTypes.Add("Note");
            try
            {
                // The handlers are detached so that removing and importing annotations does not
                // trigger the modified, created and deleted handlers as if the user had edited
                // them.
                ucReader.OnAnnotModified -= PdfSDK_OnAnnotModified;
                ucReader.OnAnnotCreated -= PdfSDK_OnAnnotCreated;
                ucReader.OnAnnotDeleted -= PdfSDK_OnAnnotDeleted;
                for (int i = 0; i < pageCount; i++)
                {
                    RemoveUserAnnotByIndex(i, commentTypes);
                }

                // Annotations have already been removed when this returns, so an empty user or
                // textbook id leaves the pages blank. The finally block still runs and attaches
                // the handlers again.
                if (string.IsNullOrEmpty(strUserID) || string.IsNullOrEmpty(strTextBookID))
                {
                    return;
                }
                // The file is named after the textbook id, for example "<folder>\T01.fdf" for
                // textbook id T01.
                string strFileName = Path.Combine(LantevanPathHelper.GetAnnotFolderPath(strUserID, strTextBookID), strTextBookID + ".fdf");
                if (File.Exists(strFileName))
                {
                    ucReader.ImportAnnotsFromFDFFile(strFileName);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("导入FDF信息失败！" + ex);
            }
            finally
            {
                // Detaching before attaching keeps each handler subscribed exactly once, even on
                // paths where the try block returned or threw before it detached them.
                ucReader.OnAnnotModified -= PdfSDK_OnAnnotModified;
                ucReader.OnAnnotCreated -= PdfSDK_OnAnnotCreated;
                ucReader.OnAnnotDeleted -= PdfSDK_OnAnnotDeleted;

                ucReader.OnAnnotModified += PdfSDK_OnAnnotModified;
                ucReader.OnAnnotCreated += PdfSDK_OnAnnotCreated;
                ucReader.OnAnnotDeleted += PdfSDK_OnAnnotDeleted;
            }
        }

        /// <summary>
        /// 设置PDF上资源的本地化信息
        /// </summary>
        public void SetUserResLocalInfo(UserResourceModel userResModel, bool isSetLocalIco = true)
        {
            try
            {
                // Only resources that belong to the open textbook and have a tree position and a
                // file format are handled. Anything else returns silently.
                if (userResModel == null || string.IsNullOrEmpty(userResModel.OriTreePos) || string.IsNullOrEmpty(TextbookID) || userResModel.Tbid != TextbookID || string.IsNullOrEmpty(userResModel.FileFormat))
                {
                    return;
                }

                // Resources whose PvtbizType is "1" get no local icon.
                if (userResModel.PvtbizType == "1")
                {
                    return;
                }

                // OriTreePos is a comma-separated list with at least four fields. The second field
                // is a page index, for example "a,12,b,c" gives index 12.
                string[] posArray = userResModel.OriTreePos.Split(',');
                if (posArray == null || posArray.Length < 4)
                {
                    return;
                }

                // The index must be in DicPageNumByIndex, which maps it to the page number that
                // the reader's annotation calls use.
                if (!int.TryParse(posArray[1], out int pageIndex) || !DicPageNumByIndex.ContainsKey(pageIndex))
                {
                    return;
                }

                int nPageNum = DicPageNumByIndex[pageIndex];
                // BeginInvoke queues the mask window close on the UI thread without waiting, so it
                // may run after the code below.
                Dispatcher.BeginInvoke(() => mBookResHelper.CloseMaskWin());

                var annots = ucReader.GetPageAnnots(nPageNum);
                if (annots == null)
                {
                    return;
                }
                // A user resource's marker is the image annotation named after the resource id
                // (AddImageAnnot); its picture becomes the local file's once the file is there. The
                // update runs as a background task, so this method returns before it is done.
                Task.Factory.StartNew(() =>
                {
                    var annot = annots.GetAnnotByName(userResModel.ID);
                    if (annot == null)
                    {
                        return;
                    }
                    if (File.Exists(userResModel.FullPath) && isSetLocalIco)
                    {
                        annot.SetImage(userResModel.FullPath);
                    }
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("更改资源锚点图标失败-Exception[SetUserResLocalInfo]!" + ex);
            }
        }

        /// <summary>
        /// Stores the open textbook, current page, sheet layout, user and resource switch as the
        /// latest open-book history. It saves nothing when the page maps or helper are missing, or
        /// when the current page is not positive.
        /// </summary>
        protected virtual void SaveUserOperationHistory()
        {
            if (DicIndexByPageNum == null)
            {
                return;
            }

            if (mTextbookHelper == null)
            {
                return;
            }

            int nCurPageNum = mTextbookHelper.GetCurPageNum();
            if (nCurPageNum <= 0)
            {
                LogHelper.Instance.Error("不能获取用户当前打开的教材页码");
                return;
            }

            OpenBookHistoryDataAccess openHistoryDA = new OpenBookHistoryDataAccess();
            OpenBookHistoryModel openHistoryModel = new OpenBookHistoryModel();

            openHistoryModel.TbID = TextbookID;
            openHistoryModel.PageNum = nCurPageNum;
            // "2" records a double-sheet layout and "1" a single sheet.
            openHistoryModel.SheetLayout = ucReader.IsDoubleSheet() ? @"2" : @"1";
            openHistoryModel.UsreID = CommonParamter.Instance.CurrentUserId;
            openHistoryModel.ResSwitch = CommonParamter.Instance.ResSwitch;
            openHistoryModel.LastTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            // Pages below 1000 become "2" followed by the page padded to three digits: page 7
            // gives "2007" and page 45 gives "2045". Page 1000 and above is stored as the plain
            // number, for example "1000".
            openHistoryModel.FileName = nCurPageNum < 1000 ? @"2" + nCurPageNum.ToString().PadLeft(3, '0') : nCurPageNum.ToString();
            openHistoryDA.SaveOpenBookHistory(openHistoryModel);
        }

        /// <summary>
        /// 关闭书
        /// </summary>
        /// <param name="bCloseInnerWin">是否关闭课本阅读窗口</param>
        public virtual void CloseBook(bool bCloseInnerWin = true)
        {
            // This also proceeds while a book is still being opened, because BookIsOpen counts a
            // busy open operation as open.
            if (!BookIsOpen())
            {
                return;
            }
            // Calls from another thread are sent to the UI thread. Dispatcher.Invoke blocks the
            // caller until that close has finished.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(() => CloseBook(bCloseInnerWin));
                return;
            }
            mTextbookOverlay?.ClearBlingControls();
            DeleteTempAnnot();
            try
            {
                InitPdfCommentProperties();
                ClosePdfCommentToolbar();
                // The id is captured here because the finally block clears TextbookID, and the
                // sync and statistics calls need the id of the book being closed.
                var lastTextbookId = TextbookID;
                MyCollectionViewModel.Instance.SaveDataLocal();
                // The collection data is always saved locally first. It is synced only when
                // SyncCollections has pending entries.
                if (MyCollectionViewModel.SyncCollections.Count > 0)
                {
                    MyCollectionViewModel.Instance.SyncMyCollectionData(lastTextbookId);
                }
                if (!IsJournal)
                {
                    DataStatistic?.CloseBook(lastTextbookId);
                }

                mTextbookOverlay.mTopTitleUserControl.Visibility = Visibility.Collapsed;
                mTextbookHelper?.TopicResourceKVs?.Clear();
                OnWhiteBoardWindowExit();
                mLessonControllerOverlay.ClearWhiteBoardData();

                mTextbookOverlay.CloseNoteList();
                mAuditResourcesWindow?.Hide();
                CloseAuditWindow();
                if (CommonParamter.Instance.IsTeaching)
                {
                    InnerClassOver();
                }
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200184",
                    Passive = TextbookID,
                    FromPos = $"{mClassPath}.CloseBook",
                });
                TrackerManager.Tracker.NotifySync();
                mBookResHelper.CloseMaskWin();
                mBookResHelper.CloseResWindow(true, true);
                mSidebarPageNum = -1;
                PageAnswerChangePage();
                // The export uses LoginUserId, and the history save that follows reads
                // CurrentUserId. Both run before CurrentUserId is reset and before the PDF is
                // closed, because the history needs the reader's current page and sheet layout.
                ExportFdfInfo(CommonParamter.Instance.LoginUserId);
                SaveUserOperationHistory();
                mInitPageNum = -1;
                ucReader.SetHandTool();
                CommonParamter.Instance.CurrentUserId = CommonParamter.Instance.LoginUserId;
                // The PDF is closed only after everything that reads page or annotation state from
                // the reader.
                ucReader.ClosePdfFile();

                CommonParamter.Instance.IsSeeMyBook = true;
                CommonParamter.Instance.HotZoneSwitch = false;
                EndEmbededImageList();
                CloseAllWin();
                TextbookBaseToolBar.CloseAllTool();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("关闭教材失败！[CloseBook]。" + ex);
            }
            finally
            {
                // These resets run even when a step above threw, so BookIsOpen returns false
                // afterwards unless an open is still busy.
                MyCollectionViewModel.Instance.ChapterInfo = null;
                TextbookID = string.Empty;
                TextbookName = string.Empty;
                isBookOpened = false;
                ucReader.Visibility = Visibility.Hidden;
                if (bCloseInnerWin)
                {
                    HideBookWin();
                }
                CommonParamter.Instance.CourseIsClassing = false;
                // Subscribers get null for both sender and arguments.
                OnCloseBook?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Closes the windows owned by the mask window and the overlay, then any other window owned
        /// by this reader. Each close has its own try block, so one failure is logged and the loop
        /// goes on.
        /// </summary>
        private void CloseAllWin()
        {
            foreach (Window win in TextbookMaskWindow.SingleInstance().OwnedWindows)
            {
                try
                {
                    win?.Close();
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("关闭阅读内页所有窗口失败。" + ex);
                }
            }

            foreach (Window win in mTextbookOverlay.OwnedWindows)
            {
                try
                {
                    win?.Close();
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("关闭阅读内页所有窗口失败。" + ex);
                }
            }

            // Only windows whose Owner is this reader are handled here. The overlay, mask and
            // lesson controller windows are skipped so they stay open.
            foreach (var win in Application.Current.GetWindows())
            {
                if (win?.Owner != this || win is TextbookOverlay || win is TextbookMaskWindow || win is LessonControllerOverlay)
                {
                    continue;
                }
                try
                {
                    // The answer text input window is collapsed rather than closed.
                    if (win is AnswerTextInputWindow) { win.Visibility = System.Windows.Visibility.Collapsed; continue; }
                    win?.Close();
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("关闭阅读内页所有窗口失败。" + ex);
                }
            }
        }

        /// <summary>
        /// 书是否打开
        /// </summary>
        public bool BookIsOpen()
        {
            // A book counts as open when it finished opening, or while the open operation still
            // reports IsBusy.
            if (isBookOpened == true)
            {
                return true;
            }
            if (mOpenTextBook.IsBusy == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets and initializes the PDF SDK once per window. The flag is set only after both
        /// calls succeed, so a failure is logged and the next call tries again.
        /// </summary>
        protected void EnsurePdfSDKLoaded()
        {
            try
            {
                if (mIsPdfSdkLoaded)
                {
                    return;
                }
                ucReader.ResetPdfSDK();
                ucReader.InitPdfSDK(false);
                mIsPdfSdkLoaded = true; ;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化阅读器失败！" + ex);
            }
        }

        /// <summary>
        /// 教材展示是否为双页
        /// </summary>
        public bool IsDoubleSheet()
        {
            return ucReader.IsDoubleSheet();
        }

        protected virtual void Textbook_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle exists by the Loaded event, so the hook can be attached to this
            // window's message source here.
            System.Windows.Interop.HwndSource source = System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            source.AddHook(new System.Windows.Interop.HwndSourceHook(WndProc));
            // Registering the message by name gives the runtime id that the window procedure can
            // compare incoming messages against.
            mMsgVoiceTestCloseInt = WindowsMessageHelper.RegisterWindowMessage(mMsgVoiceTestClose);
            noteWin = new NoteNormalWindow();
            noteWin.InitNote();
            noteWin.IsVisibleChanged += NoteWin_IsVisibleChanged;
            MyCollectWindow.Instance.WhenMouseMoveDockHandler += ShowDockInfo;
            MyCollectWindow.Instance.HideDockHandler += HideDockInfo;
            InitPageAnswer();
        }

        /// <summary>
        /// While a textbook is open, the window close is cancelled and the overlay's exit path runs
        /// instead, with the window shown in the taskbar. With no textbook, the close goes ahead.
        /// </summary>
        protected virtual void Textbook_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(TextbookID))
                {
                    return;
                }
                this.ShowInTaskbar = true;
                e.Cancel = true;
                TextbookOverlay_OnExit(null, null);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("教材关闭时，发生错误![Reason:{0}]", ex));
            }
            // Tablet support is turned off even when the close was cancelled above.
            // Window_SourceInitialized turns it on.
            try
            {
                if (win7Helper == null)
                {
                    win7Helper = new Win7Helper(this);
                }
                win7Helper.SetEnableWPFTabletSupportOrNo(false);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 窗体
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                win7Helper = new Win7Helper(this);
                win7Helper.SetEnableWPFTabletSupportOrNo(true);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
            // Removing the handler before adding it keeps a single subscription if the source is
            // initialized again.
            WndProcHelper.Instance.OnMessageReceived -= Instance_OnMessageReceived;
            WndProcHelper.Instance.OnMessageReceived += Instance_OnMessageReceived;
        }

        /// <summary>
        /// This one message is marked as handled so that WPF does no further processing of it.
        /// Every other message passes through.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd,int msg,IntPtr wParam,IntPtr lParam,ref bool handled)
        {
            if (msg == 0x0014)
            {
                handled = true;
            }
            return hwnd;
        }
        /// <summary>
        /// For this message, LParam points to a CopyDataStruct whose lpData text is passed on as a
        /// command string.
        /// </summary>
        private void Instance_OnMessageReceived(object sender, WinMessageArgs e)
        {
            if (e.Message.Msg == 0x004A)
            {
                WinApi.CopyDataStruct cds = (WinApi.CopyDataStruct)Marshal.PtrToStructure(e.Message.LParam, typeof(WinApi.CopyDataStruct));
                string msg = cds.lpData;
                SwitchMessages(msg);
            }
        }

        /// <summary>
        /// The text is a function name, then the mSepFunc separator, then parameters joined by
        /// mSepParam, for example "OpenCharacter" + mSepFunc + "a" + mSepParam + "b".
        /// </summary>
        private void SwitchMessages(string msg)
        {
            string[] separatorFunName = new string[] { mSepFunc };   //分割功能和参数字符串
            string[] separatorParams = new string[] { mSepParam };   //分割参数字符串

            string[] funcAndParams = msg.Split(separatorFunName, StringSplitOptions.None);
            string func = funcAndParams[0];
            if (funcAndParams.Length > 1)
            {
                string[] param = funcAndParams[1].Split(separatorParams, StringSplitOptions.None);
            }
            if (func == "OpenCharacter")
            {
                string para = funcAndParams[1];
            }
        }

        /// <summary>
        /// Puts back the state, position and size saved by MinimizeSubWindows. It covers windows
        /// owned by the first TextbookOverlay and by this reader. If there is no overlay, it
        /// returns before reaching this reader's own windows.
        /// </summary>
        internal void RestoreSubWindows()
        {
            var main = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
            var wins = main?.OwnedWindows.OfType<Window>();
            if (wins == null)
            {
                return;
            }
            foreach (var win in wins)
            {
                // Each entry is removed once applied, so restoring a second time changes nothing
                // until the windows are minimized again.
                if (dicLastWinState.TryGetValue(win, out var info))
                {
                    dicLastWinState.Remove(win);
                    win.WindowState = info.State;
                    win.Left = info.Left;
                    win.Top = info.Top;
                    win.Width = info.Width;
                    win.Height = info.Height;
                }
            }

            foreach (var win in this.OwnedWindows.OfType<Window>())
            {
                if (dicLastWinState.TryGetValue(win, out var info))
                {
                    dicLastWinState.Remove(win);
                    win.WindowState = info.State;
                    win.Left = info.Left;
                    win.Top = info.Top;
                    win.Width = info.Width;
                    win.Height = info.Height;
                }
            }
        }

        /// <summary>
        /// Only while a book is open, records each sub-window's state and bounds, then minimizes
        /// the sub-windows and the reader itself.
        /// </summary>
        private void MinimizeSubWindows()
        {
            if (Instance != null && Instance.BookIsOpen())
            {
                var main = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault();
                var wins = main?.OwnedWindows.OfType<Window>();
                if (wins != null)
                {
                    foreach (var win in wins)
                    {
                        // Remove before Add replaces an earlier record instead of throwing on a
                        // duplicate key. A window that was already minimized is recorded as
                        // minimized and is restored that way.
                        dicLastWinState.Remove(win);
                        dicLastWinState.Add(win, new WinStateInfo { State = win.WindowState, Left = win.Left, Top = win.Top, Width = win.Width, Height = win.Height });

                        win.WindowState = WindowState.Minimized;
                    }
                }
                if (this.OwnedWindows != null)
                {
                    foreach (var win in this.OwnedWindows.OfType<Window>())
                    {
                        dicLastWinState.Remove(win);
                        dicLastWinState.Add(win, new WinStateInfo { State = win.WindowState, Left = win.Left, Top = win.Top, Width = win.Width, Height = win.Height });

                        win.WindowState = WindowState.Minimized;
                    }
                }
                BaseBookReader.Instance.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Restores the sub-windows only when the reader is visible, a book is open and the new
        /// state is Maximized. Returning to the Normal state restores nothing.
        /// </summary>
        private void BaseBookReader_StateChanged(object sender, EventArgs e)
        {
            var win = Instance;
            if (win.Visibility != Visibility.Visible)
            {
                return;
            }
            if (!win.BookIsOpen())
            {
                return;
            }
            if (win.WindowState == WindowState.Maximized)
            {
                RestoreSubWindows();
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Runs on the UI thread and blocks the caller until done. It opens a window for adding the
        /// resource as a card, unless the resource is a ".voice" file or already exists as a user
        /// resource.
        /// </summary>
        public void OpenResMethod2(Window owner, string resid)
        {
            Dispatcher.Invoke(() =>
            {
                // In teaching mode, or with no resource id, the add window is closed and cleared
                // instead of opened. Teaching mode also hides the magnifier.
                if (CommonParamter.Instance.IsTeaching || string.IsNullOrEmpty(resid))
                {
                    if (CommonParamter.Instance.IsTeaching)
                    {
                        mBookToolBar.SetMagnifierVisible(false);
                    }
                    mAddResWin?.Close();
                    mAddResWin = null;
                    return;
                }

                ResourcesModel resTemp = mResourcesDataAccess.GetResInfoByResId(resid);
                if (resTemp != null && string.Compare(resTemp.FileFormat, @".voice", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return;
                }

                // A user resource with this id already exists, so no add window is opened.
                UserResourceModel userRes = mUserResourceDA.GetUserResByID(resid);
                if (userRes != null)
                {
                    //资源已存在
                    return;
                }

                ChaptersInfo sidebarChaptersInfo = GetSidebarChaptersInfo();

                mAddResWin = new AddCardDataWindow(resid, sidebarChaptersInfo);
                mAddResWin.UserRes = userRes;
                // The window's top-left corner is placed 300 units in from the right and bottom
                // screen edges: on a 1920x1080 screen, Left is 1620 and Top is 780.
                mAddResWin.Left = mScreenWidth - 300;
                mAddResWin.Top = mScreenHeight - 300;
                mAddResWin.Show();
                return;
            });
        }

        /// <summary>
        /// 关闭资源窗口方法二
        /// </summary>
        private void CloseResMethod2()
        {
            // The magnifier is shown again only in teaching mode and outside whiteboard mode.
            if (CommonParamter.Instance.IsTeaching && !mLessonControllerOverlay.isWhiteBoardModel)
            {
                mBookToolBar.SetMagnifierVisible(true);
            }
        }

        /// <summary>
        /// 获取批注位置
        /// </summary>
        private Tuple<bool, PdfAnnotPoint> GetAnnotPosition(float left, float top, float right, float bottom, int nPageIndex, int annotIdnex, List<PdfAnnotPoint> lstCurPageAllPoint = null)
        {
            // Rectangles use PDF coordinates, where Top is greater than Bottom, so the height is
            // top minus bottom. For example, top 300 and bottom 280 give a height of 20.
            var curAnnotPoint = new PdfAnnotPoint { Left = left, Top = top, Right = right, Bottom = bottom };
            float annotWidth = right - left;
            float annotHeight = top - bottom;

            // lstCurPageAllPoint is passed by reference, so the page's image rectangles are read
            // once and reused by every later check and by the recursive call.
            var result = CheckIsOverlap(nPageIndex, curAnnotPoint, annotIdnex, ref lstCurPageAllPoint);
            if (!result.Item1)
            {
                return Tuple.Create(true, curAnnotPoint);
            }

            // Four candidates of the same size are tried in order: right of, above, left of and
            // below the first rectangle that overlaps, each 1 unit clear of it. For example, a box
            // from left 100 to right 120 overlapping a rectangle whose Right is 150 is tried first
            // at left 151, right 171.
            var overlapPos = result.Item2;

            //右边
            PdfAnnotPoint newPoint = new PdfAnnotPoint { Left = overlapPos.Right + 1, Top = top, Right = overlapPos.Right + 1 + annotWidth, Bottom = bottom };
            bool bFlg = false;
            bool bInRange = CheckPageRange(newPoint, nPageIndex);
            if (bInRange == true)
            {
                if (CheckIsOverlap(nPageIndex, newPoint, annotIdnex, ref lstCurPageAllPoint).Item1 == false)
                {
                    bFlg = true;
                }
            }
            if (bFlg == true)
            {
                return Tuple.Create(true, newPoint);
            }

            //上边
            PdfAnnotPoint newPoint2 = new PdfAnnotPoint { Left = left, Top = overlapPos.Top + 1 + annotHeight, Right = right, Bottom = overlapPos.Top + 1 };
            bFlg = false;
            bool bInRange2 = CheckPageRange(newPoint2, nPageIndex);
            if (bInRange2 == true)
            {
                if (CheckIsOverlap(nPageIndex, newPoint2, annotIdnex, ref lstCurPageAllPoint).Item1 == false)
                {
                    bFlg = true;
                }
            }
            if (bFlg == true)
            {
                return Tuple.Create(true, newPoint2);
            }

            //左边
            PdfAnnotPoint newPoint3 = new PdfAnnotPoint { Left = overlapPos.Left - 1 - annotWidth, Top = top, Right = overlapPos.Left - 1, Bottom = bottom };
            bFlg = false;
            bool bInRange3 = CheckPageRange(newPoint3, nPageIndex);
            if (bInRange3 == true)
            {
                if (CheckIsOverlap(nPageIndex, newPoint3, annotIdnex, ref lstCurPageAllPoint).Item1 == false)
                {
                    bFlg = true;
                }
            }
            if (bFlg == true)
            {
                return Tuple.Create(true, newPoint3);
            }

            //下边
            PdfAnnotPoint newPoint4 = new PdfAnnotPoint { Left = left, Top = overlapPos.Bottom - 1, Right = right, Bottom = overlapPos.Bottom - 1 - annotHeight };
            bFlg = false;
            bool bInRange4 = CheckPageRange(newPoint4, nPageIndex);
            if (bInRange4 == true)
            {
                if (CheckIsOverlap(nPageIndex, newPoint4, annotIdnex, ref lstCurPageAllPoint).Item1 == false)
                {
                    bFlg = true;
                }
            }
            if (bFlg == true)
            {
                return Tuple.Create(true, newPoint4);
            }

            // When no candidate fits on the page, the result is false with no position.
            if (!bInRange && !bInRange2 && !bInRange4 && !bInRange3)
            {
                return Tuple.Create(false, (PdfAnnotPoint)null);
            }

            // Otherwise the search starts again from the right-hand candidate and moves further
            // right.
            return GetAnnotPosition(newPoint.Left, newPoint.Top, newPoint.Right, newPoint.Bottom, nPageIndex, annotIdnex, lstCurPageAllPoint);
        }

        /// <summary>
        /// Reports whether a rectangle overlaps any image annotation on the page, skipping the one
        /// at annotIdnex, and returns a copy of the first rectangle it overlaps.
        /// </summary>
        private Tuple<bool, PdfAnnotPoint> CheckIsOverlap(int pageIndex, PdfAnnotPoint curAnnotPoint, int annotIdnex, ref List<PdfAnnotPoint> lstCurPageAllPoint)
        {
            PdfAnnotPoint overPoint = null;
            if (curAnnotPoint == null)
            {
                return Tuple.Create(false, overPoint);
            }

            // The list is assigned before the null check, so a page whose annotations cannot be
            // read is cached as empty and later checks find no overlap.
            if (lstCurPageAllPoint == null)
            {
                lstCurPageAllPoint = new List<PdfAnnotPoint>();
                PDFPageAnnots curAnnots = ucReader.GetPageAnnots(pageIndex);
                int nAnnotCount = curAnnots?.GetAnnotsCount() ?? 0;
                if (curAnnots == null)
                {
                    return Tuple.Create(false, overPoint);
                }

                for (int j = 0; j < nAnnotCount; j++)
                {
                    if (annotIdnex == j)
                    {
                        continue;
                    }
                    PDFAnnot annot = curAnnots.GetLTAnnot(j);
                    if (annot == null)
                    {
                        continue;
                    }

                    // Only image annotations take part in the overlap test. Each one is released
                    // after its rectangle has been read.
                    if (annot.GetSubType() == @"Image") //其余类型的批注暂时不做判断，包括手写笔迹
                    {
                        float left = 0;
                        float top = 0;
                        float right = 0;
                        float bottom = 0;
                        annot.GetRect(ref left, ref top, ref right, ref bottom);
                        lstCurPageAllPoint.Add(new PdfAnnotPoint { Left = left, Top = top, Right = right, Bottom = bottom });
                        curAnnots.ReleaseLTAnnot(annot);
                    }
                }
            }

            var isOverlap = false;
            foreach (var annotPoint in lstCurPageAllPoint)
            {
                // The comparisons are strict, so rectangles that only touch count as overlapping:
                // a box whose Left is 150 overlaps one whose Right is 150.
                if (!(curAnnotPoint.Left > annotPoint.Right || curAnnotPoint.Right < annotPoint.Left || curAnnotPoint.Top < annotPoint.Bottom || curAnnotPoint.Bottom > annotPoint.Top))
                {
                    isOverlap = true;
                    overPoint = new PdfAnnotPoint { Left = annotPoint.Left, Top = annotPoint.Top, Right = annotPoint.Right, Bottom = annotPoint.Bottom };
                    break;
                }
            }

            return Tuple.Create(isOverlap, overPoint);
        }

        /// <summary>
        /// Returns true when the rectangle lies inside the page. A null rectangle is treated as
        /// inside.
        /// </summary>
        private bool CheckPageRange(PdfAnnotPoint annotPos, int nPageIndex)
        {
            if (annotPos == null)
            {
                return true;
            }

            float fPageHeight = ucReader.GetPageHeight((short)nPageIndex);
            float fPageWidth = ucReader.GetPageWidth((short)nPageIndex);

            // When the page has a CropBox, only the crop box bounds decide the result, and edges
            // that touch count as inside.
            BoxRectangle cropBox = ucReader.GetPageBoxRectangle(nPageIndex, "CropBox");
            if (cropBox != null)
            {
                if (annotPos.Left >= cropBox.Left && annotPos.Right <= cropBox.Right
                       && annotPos.Top <= cropBox.Bottom && annotPos.Bottom >= cropBox.Top)
                {
                    return true;
                }
                return false;
            }

            // Without a crop box, the rectangle must lie between 0 and the page width and height.
            if (annotPos.Left >= 0 && annotPos.Right <= fPageWidth
                    && annotPos.Top <= fPageHeight && annotPos.Bottom >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces any open marker window with a new topmost one for the dragged resource, wired
        /// to this reader's drag and close handlers.
        /// </summary>
        public void ResourceListDrag(string resId, string posType, string resType, bool isMyRes)
        {
            mResMarkViewer?.Close();
            mResMarkViewer = new ResMarkWindow();

            mResMarkViewer.ResourceDraged += ResMarkViewer_ResourceDraged;

            mResMarkViewer.DragOver += ResMarkViewer_DragOver;
            mResMarkViewer.DragEnter += ResMarkViewer_DragEnter;
            mResMarkViewer.Closed += ResMarkViewer_Closed;

            mResMarkViewer.ResId = resId;
            mResMarkViewer.PosType = posType;
            mResMarkViewer.ResType = resType;
            mResMarkViewer.IsMyResFlg = isMyRes;
            mResMarkViewer.Topmost = true;
            mResMarkViewer.Show();
        }

        protected virtual void ResMarkViewer_DragEnter(object sender, System.Windows.DragEventArgs e)
        {

        }

        /// <summary>
        /// Clears isHotWaring when the marker window closes.
        /// </summary>
        protected virtual void ResMarkViewer_Closed(object sender, EventArgs e)
        {
            if (isHotWaring)
            {
                isHotWaring = false;
            }
        }

        protected virtual void ResMarkViewer_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                // The screen position of the mouse cursor places the marker window's guide line.
                var p = System.Windows.Forms.Cursor.Position;
                mResMarkViewer.SetLinePos(p.X, p.Y);
                float p1 = 0.0f, p2 = 0.0f;
                int index = 0;

                ucReader.GetPageMousePoint(out System.Drawing.PointF pagePoint, out index);//get the position where cursor point to.
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        #endregion
    }
}
