/*
 * Wires the textbook reader window's floating overlay, its controller toolbar and the
 * lesson-controller drawing overlay to this window's handlers, and implements those handlers for
 * page turning, drawing, whiteboard, audit list, the docked collection side window, resource
 * creation and leaving class or the reader. InitTextbookOverlay builds the overlay and, through
 * CreateTextbookController, sets mBookToolBar, which most toolbar handlers later read. The drawing
 * handlers share one pattern: if the ink canvas is visible they act on it directly, otherwise they
 * bind the current toolbar, open drawing, act, then load saved drawing data. The side window is a
 * shared singleton whose shown state lives in MyCollectionViewModel.Instance.IsShow and must be
 * kept in step with the toolbar's side-bar toggle. Many handlers end by sending a tracking event
 * that carries the textbook id and a "class path + method" origin.
 */
using SELMELIO.ZalreMex.Paramter;
using System;
using System.Collections.Generic;
using Xilium.CefGlue;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;
using SELMELIO.Enums;
using SELMELIO.Models;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using ChaptersInfo = lantevan.sdk.reader.Lesson.Prepare.Models.ChaptersInfo;
using lantevan.sdk.reader.Lesson.Teaching.ViewModels;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Threading;
using SELMELIO.Reader;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Utilities;
using SELMELIO.Attributes;
using SELMELIO.Logs;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader : Window
    {
        #region BookEvent

        /// <summary>
        /// 初始化课本浮层
        /// </summary>
        private void InitTextbookOverlay()
        {
            // The overlay uses the reader view model as its data context, and its audit,
            // mark-all-audited and turn-page callbacks route back into this window's handlers.
            mTextbookOverlay = new TextbookOverlay();
            mTextbookOverlay.root.DataContext = mTextBookReaderVM;
            mTextbookOverlay.AuditActionHandler = AuditBookPage;
            mTextbookOverlay.SetAllPageAuditedHandler = SetAllPageChecked;
            mTextbookOverlay.WhenTurnPageClickHandler = BookTurnPage;
            // CreateTextbookController assigns mBookToolBar and textBookControllerControl as a
            // side effect, and later handlers read both fields.
            mTextbookOverlay.SetTextbookController(CreateTextbookController());

            // The title bar belongs to the overlay; its minimize callback is a plain assignment
            // that replaces any earlier one, while the dock callback is added with +=.
            TopTitleUserControl = mTextbookOverlay.mTopTitleUserControl;
            TopTitleUserControl.OnClickMinimized = TopTitleOnClickMinimized;
            TopTitleUserControl.OnClickDocked += DockTopTitle;
            TopTitleUserControl.btn_testGushi.Click += Btn_testGushi_Click;

            // Mouse enter and leave on the overlay show or hide the title bar, and PlacementTarget
            // anchors the overlay to the textbook core control.
            mTextbookOverlay.OnMouseEnterOrLeave += ShwoOrHideTopBar;
            mTextbookOverlay.PlacementTarget = mTextbookCore;

            // The lesson-controller overlay hosts the ink canvas and whiteboard mode used by the
            // drawing handlers below, and is anchored to the same core control.
            mLessonControllerOverlay = new LessonControllerOverlay();
            mLessonControllerOverlay.PlacementTarget = mTextbookCore;

            InitDrawToolEvent();

            // Preview events tunnel, so these handlers see mouse input before the overlay's child
            // controls do.
            mTextbookOverlay.PreviewMouseDown += TextbookOverlay_PreviewMouseDown;
            mTextbookOverlay.PreviewMouseMove += TextbookOverlay_PreviewMouseMove;
            mTextbookOverlay.OnGotoNextPage += TextbookOverlay_OnGotoNextPage;
            mTextbookOverlay.OnGotoPrePage += TextbookOverlay_OnGotoPrePage;
            mTextbookOverlay.OnMinimize += TextbookOverlay_OnMinimize;
            mTextbookOverlay.OnExit += TextbookOverlay_OnExit;

            // Picking a chapter in the chapter list jumps through GotoPageByPageNum, and the
            // list's close event closes the popup that hosts it.
            mTextbookOverlay.ucChapter.GotoPageCallBack = GotoPageByPageNum;
            mTextbookOverlay.ucChapter.OnClose += (s, e) =>
            {
                mTextbookOverlay.popChapter.IsOpen = false;
            };
        }

        private void Btn_testGushi_Click(object sender, RoutedEventArgs e)
        {
        }

        private void PageController_OnExit(object sender, EventArgs e)
        {
            // Closes resource windows and saves the current drawing before the draw mode is reset,
            // then closes every teaching card.
            mBookResHelper.CloseResWindow(true, true);
            SaveDrawData(string.Empty);
            ResetDrawModel();

            TeachingViewModel.Instance.CloseAllCards();
        }

        /// <summary>
        /// 创建课本控制栏
        /// </summary>
        /// <returns></returns>
        protected virtual System.Windows.Controls.ContentControl CreateTextbookController()
        {
            // Each call creates a new controller. Only when it brings no toolbar of its own is a
            // NormalTextbookToolBar created and wired, so a toolbar it already carries is not
            // wired here. This method is virtual; an override that does not call it must set
            // mBookToolBar and textBookControllerControl itself.
            textBookControllerControl = new TextBookControllerControl();
            if (textBookControllerControl.BaseToolBar == null)
            {
                NormalTextbookToolBar toolBar = new NormalTextbookToolBar();
                textBookControllerControl.BaseToolBar = toolBar;
                InitTextbookToolBar(toolBar);
            }
            mBookToolBar = textBookControllerControl.BaseToolBar;
            return textBookControllerControl;
        }

        /// <summary>
        /// 跳转页面
        /// </summary>
        /// <param name="isRightTurn"></param>
        private void BookTurnPage(bool isRightTurn)
        {
            // Both page handlers are called with null sender and args, so they must not depend on
            // them.
            if (isRightTurn == true)
            {
                this.TextbookOverlay_OnGotoNextPage(null, null);
            }
            else
            {
                this.TextbookOverlay_OnGotoPrePage(null, null);
            }
        }

        #endregion

        #region 课本

        /// <summary>
        /// 初始化课本工具栏按钮功能
        /// </summary>
        /// <param name="toolBar"></param>
        private void InitTextbookToolBar(TextbookBaseToolBar toolBar)
        {
            // Each button is bound by plain assignment, so wiring the same toolbar twice leaves
            // one handler per button rather than duplicates.
            toolBar.OnClickShowOrHideAnnots = Textbook_OnShowOrHideAnnots;
            toolBar.OnClickShowOrHideHotZone = BookToolBar_OnShowOrHideHotZone;
            toolBar.OnClickZoomIn = Textbook_OnZoomIn;
            toolBar.OnClickZoomOut = Textbook_OnZoomOut;
            toolBar.OnClickRestore = Textbook_OnRestore;
            toolBar.OnClickChangePageLayout = BookToolBar_OnChangePageLayout;
            toolBar.OnClickShowChapterList = Textbook_OnShowChapterList;

            toolBar.OnClickDownloadZip = DownloadClassZip;

            toolBar.OnClickClass = ClassBegin;
            toolBar.OnClickExit = ExitReadBook;

            toolBar.OnClickNoteList = ShowNoteListNew;

            toolBar.OnClickSideMenu = ShowSideWindow;
            toolBar.OnMoreTools = MoreToolsShow;

            toolBar.OnClickMagnifier = Spotlight;
            toolBar.OnClickDraw = OpenDrawVisual;
            toolBar.OnClickErase = OpenErase;
            toolBar.OnRraserClearClick = ClearDrawAll;
            toolBar.OnClickRevert = RevertDraw;
            toolBar.OnClickAddPath = AddPath;
            toolBar.OnClickSelect = ChanageSelect;
            toolBar.OnClickExitDraw = ExitDraw;
            toolBar.OnClickMin = TextbookOverlay_OnMinimize;
            toolBar.OnClickAuditList = OpenAuditList;
            toolBar.OnClickWhiteBoard = OpenWhiteBoard;
            toolBar.OnClickFullScreen = SwitchFullScreen;
            toolBar.OnClickEmbedPop = OpenEmbedPop;
            toolBar.OnClickClips = OpenClips;
            toolBar.OnClickAddUserRes = Textbook_OnCreateRes;
            toolBar.OnSetMouseClick = SetTool2Mouse;
            toolBar.OnPdfCommentClick = ShowPdfCommentToolbar;  //PDF评注

            // Only a show-mode toolbar registers CloseWhiteBorad as the collection view model's
            // whiteboard-closing callback.
            if (toolBar is ShowModelTextbookToolBar)
            {
                MyCollectionViewModel.Instance.CloseWhiteBoradWhenResOpen = CloseWhiteBorad;
            }
        }

        private void CloseWhiteBorad()
        {
            // Whiteboard mode is left through the overlay's own exit-button handler, and nothing
            // is done when whiteboard mode is off.
            if (mLessonControllerOverlay.isWhiteBoardModel)
            {
                mLessonControllerOverlay.btnExit_Click(null, null);
            }
        }

        /// <summary>
        /// 清除所有绘图图片
        /// </summary>
        private void ClearDrawAll()
        {
            // Clearing applies only while the ink canvas is shown; otherwise the call does
            // nothing.
            if (mLessonControllerOverlay.inkCanvas.Visibility != Visibility.Visible)
            {
                return;
            }

            // The key names the page or spread whose strokes are cleared: with CurLeftPage 4 a
            // double sheet gives "l4r5" and a single page gives "l4".
            var key = this.ucReader.IsDoubleSheet() ? string.Format("l{0}r{1}", this.ucReader.CurLeftPage, this.ucReader.CurLeftPage + 1) : string.Format("l{0}", this.ucReader.CurLeftPage);

            // The key is computed now, while the clearing itself is queued on the dispatcher and
            // runs after this method returns.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.mLessonControllerOverlay.ClearAllDraw(key);
            }));
        }

        /// <summary>
        /// 设置工具到指针
        /// </summary>
        private void SetTool2Mouse()
        {
            mLessonControllerOverlay.SetTool2Mouse();
        }

        /// <summary>
        /// 动态音视频业务逻辑
        /// </summary>
        private void OpenClips(int obj)
        {
            // Codes 0, 1 and 2 select a static spotlight, dynamic clips or a long screenshot; any
            // other value runs no tool but still hides the side bar below.
            switch (obj)
            {
                case 0:
                    SpotlightStatic(null, false);
                    break;
                case 1:
                    DynamicClips();
                    break;
                case 2:
                    LongShootScreen();
                    break;
                default:
                    break;
            }


            //隐藏侧边栏
            if (MyCollectionViewModel.Instance.IsShow)
            {
                // Three pieces of state change together: the window is hidden, IsShow is cleared
                // and the toolbar toggle is unchecked. ShowSideWindow reads IsShow to decide
                // whether its next call shows or hides.
                MyCollectWindow.Instance.Hide();
                MyCollectionViewModel.Instance.IsShow = false;
                mBookToolBar.ToolsViewModel.IsSideBarChecked = false;
            }
        }

        /// <summary>
        /// 打开嵌入测试弹出框
        /// </summary>
        private void OpenEmbedPop()
        {
            // Only the normal toolbar can show the embed popup; with any other toolbar the click
            // does nothing.
            if (mBookToolBar is NormalTextbookToolBar)
            {
                var normalToolBar = mBookToolBar as NormalTextbookToolBar;
                if (normalToolBar == null)
                {
                    return;
                }
                // Needs the chapter of the sidebar page; when none is found a failure toast is
                // shown and no popup opens.
                ChaptersInfo chaptersInfo = GetSidebarChaptersInfo();
                if (chaptersInfo == null)
                {
                    Instance.ShowToastInfo(new SELMELIO.Windows.ToastInfo { Content = "获取章节相关信息失败", IconType = SELMELIO.Windows.ToastMessageIconType.Failed });
                    return;
                }
                normalToolBar.ShowEmbedResPop(chaptersInfo);
            }
        }

        /// <summary>
        /// 顶部标题栏 - 闭合/展开
        /// </summary>
        /// <param name="isDock"></param>
        private void DockTopTitle(bool isDock)
        {
        }

        /// <summary>
        /// 显示或隐藏顶层标题栏
        /// </summary>
        /// <param name="isShow"></param>
        private void ShwoOrHideTopBar(bool isShow)
        {
            // Showing the title bar happens in every case, but hiding is skipped while it is
            // docked, so a docked bar stays visible when the mouse leaves.
            if (isShow)
            {
                mTextbookOverlay.mTopTitleUserControl.Visibility = Visibility.Visible;
            }
            else
            {
                if (mTextbookOverlay.mTopTitleUserControl.IsDockTopBar)
                {
                    return;
                }
                this.mTextbookOverlay.mTopTitleUserControl.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 切换屏幕模式(正常 | 全屏)
        /// </summary>
        private void SwitchFullScreen()
        {
        }

        /// <summary>
        /// 打开白板
        /// </summary>
        private void OpenWhiteBoard()
        {
            // A second request while already in whiteboard mode does nothing; otherwise the
            // current page's drawing is saved before the overlay switches into drawing with the
            // whiteboard toolbar.
            if (mLessonControllerOverlay.isWhiteBoardModel)
            {
                return;
            }
            SaveDrawData(string.Empty);

            mLessonControllerOverlay.OpenDraw();
            // The background brush is parsed from a hex color string, which ColorConverter returns
            // as an object that is then cast to Color.
            mLessonControllerOverlay.ShowWhiteBoardToolBar(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#014834")));

            TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx210041", Passive = this.TextbookID, FromPos = mClassPath + ".OpenWhiteBoard" });
        }

        private void OpenAuditList()
        {
            // Audit ids come from DicIndexByPageNum. A left page of 0 yields 0 without a lookup,
            // and the right page is looked up only for a double sheet: CurLeftPage 6 on a spread
            // uses entries 6 and 7.
            var isDoubleSheet = this.ucReader.IsDoubleSheet();
            var curLeftPage = this.ucReader.CurLeftPage;
            var auditingID = curLeftPage == 0 ? 0 : this.DicIndexByPageNum[curLeftPage]; //当前页左页页码
            var auditingID2 = isDoubleSheet ? this.DicIndexByPageNum[curLeftPage + 1] : 0;//当前右页页码

            int pageX = 0;
            int pageY = 0;
            // The left page's origin is turned into client coordinates and then into screen
            // pixels.
            this.ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(0, 0), ref pageX, ref pageY);

            System.Drawing.Point screenPointOfPage = ucReader.PointToScreen(new System.Drawing.Point(pageX, pageY));

            // Dividing by M11 turns device pixels into window units. With ActualWidth 1920, a
            // screen X of 480 and M11 1.5, the left value is 1920 − 320 − 66.67 = 1533.33.
            var ddpi = VisualHelper.GetTransformToDevice(this);
            double MyCollectWindowLeft = this.ActualWidth - screenPointOfPage.X / ddpi.M11 - 100 / ddpi.M11;

            // The call works as a toggle: a missing or closed window is created and shown, a
            // hidden one is shown and repositioned again, and a visible one is hidden in the last
            // branch.
            if (mAuditResourcesWindow == null || mAuditResourcesWindow.IsClosed)
            {
                mAuditResourcesWindow = new AuditResourcesWindow(this.TextbookID, auditingID, auditingID2, isDoubleSheet);
                mAuditResourcesWindow.GotoPagePos = AuditGotoPage;
                if (!mAuditResourcesWindow.IsVisible)
                {
                    mAuditResourcesWindow.Visibility = System.Windows.Visibility.Visible;
                }
                mAuditResourcesWindow.Owner = this;
                mAuditResourcesWindow?.AutoSetAuditWindowPos(this.TextbookID, auditingID, auditingID2,
                    isDoubleSheet, MyCollectWindowLeft, this.ActualHeight, this.ActualWidth);
                mAuditResourcesWindow.Show();
                mAuditResourcesWindow.WindowState = WindowState.Normal;
            }
            else
            {
                if (mAuditResourcesWindow.Visibility != System.Windows.Visibility.Visible)
                {
                    mAuditResourcesWindow.Visibility = System.Windows.Visibility.Visible;
                    mAuditResourcesWindow.Owner = this;
                    mAuditResourcesWindow.GotoPagePos = AuditGotoPage;
                    mAuditResourcesWindow?.AutoSetAuditWindowPos(this.TextbookID, auditingID, auditingID2,
                        isDoubleSheet, MyCollectWindowLeft, this.ActualHeight, this.ActualWidth);
                    mAuditResourcesWindow.Show();
                    mAuditResourcesWindow.WindowState = WindowState.Normal;
                }
                else
                {

                    // Hiding is queued. If the window vanished or became invisible meanwhile, the
                    // field is cleared; otherwise HideStoryStart runs and the window is hidden 500
                    // ms later, back on the UI thread.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (mAuditResourcesWindow == null || !mAuditResourcesWindow.IsVisible)
                        {
                            mAuditResourcesWindow = null;
                            return;
                        }
                        mAuditResourcesWindow.HideStoryStart();
                        TaskEx.Run(() =>
                        {
                            System.Threading.Thread.Sleep(500);
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (mAuditResourcesWindow == null)
                                {
                                    return;
                                }
                                try
                                {
                                    // Owner is cleared before Hide and the field is kept, so the
                                    // next call reaches the hidden-window branch instead of
                                    // creating a new window; any exception here is swallowed.
                                    mAuditResourcesWindow.Owner = null;
                                    mAuditResourcesWindow.Hide();
                                }
                                catch
                                {
                                }
                            }
                            ));
                        });

                    }));

                }
            }
        }

        /// <summary>
        /// 审核页面跳转
        /// </summary>
        /// <param name="pageNum"></param>
        /// <param name="ngRes"></param>
        private void AuditGotoPage(int pageNum, NgRes ngRes)
        {
            // The pending page and resource are stored in auditNGResInfo before navigation starts,
            // so they are already set while the page change runs.
            this.DeleteTempAnnot();
            this.auditNGResInfo = new Tuple<int, NgRes>(pageNum, ngRes);
            this.GotoPageByPageNum(pageNum);
        }

        /// <summary>
        /// 退出绘图模式
        /// </summary>
        private void ExitDraw()
        {
            // In whiteboard mode exit only switches to the pointer tool and returns without a
            // tracking event. Otherwise the drawing is saved and the mode reset; with the canvas
            // hidden only the event is sent.
            if (mLessonControllerOverlay.inkCanvas.Visibility == Visibility.Visible)
            {
                if (mLessonControllerOverlay.isWhiteBoardModel)
                {
                    SetTool2Mouse();
                    return;
                }
                else
                {
                    SaveDrawData(string.Empty);
                    ResetDrawModel();
                }
            }

            TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx210042", Passive = this.TextbookID, FromPos = mClassPath + ".ExitDraw" });
        }

        /// <summary>
        /// 笔记列表
        /// </summary>
        private void ShowNoteListNew()
        {
            TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx210037", Passive = this.TextbookID, FromPos = mClassPath + ".ShowNoteListNew" });
            mTextbookOverlay.OpenNoteList(TextbookID);
        }

        /// <summary>
        /// 绘图选取
        /// </summary>
        private void ChanageSelect()
        {
            // Selection is forwarded only while the ink canvas is shown.
            if (mLessonControllerOverlay.inkCanvas.Visibility == Visibility.Visible)
            {
                mLessonControllerOverlay.ChanageSelect();
            }
        }

        /// <summary>
        /// 绘图插入元素
        /// </summary>
        /// <param name="p"></param>
        /// <param name="opreateType"></param>
        /// <param name="dataType"></param>
        private void AddPath(Point p, UserDrawOpreateType opreateType, int dataType)
        {
            // With the canvas hidden, drawing is opened with the current toolbar and the element
            // is added before the saved drawing data is loaded.
            if (mLessonControllerOverlay.inkCanvas.Visibility == Visibility.Visible)
            {
                mLessonControllerOverlay.AddPath(p, opreateType, dataType);
            }
            else
            {
                mLessonControllerOverlay.SetToolBar(mBookToolBar);
                mLessonControllerOverlay.OpenDraw();
                mLessonControllerOverlay.AddPath(p, opreateType, dataType);
                LoadDrawData(string.Empty);
            }
        }

        /// <summary>
        /// 撤销绘图
        /// </summary>
        private void RevertDraw()
        {
            // Undo acts only on a visible canvas, but the tracking event is sent either way.
            if (mLessonControllerOverlay.inkCanvas.Visibility == Visibility.Visible)
            {
                mLessonControllerOverlay.RevertNew();
            }

            //撤销
            TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx210044", Passive = this.TextbookID, FromPos = mClassPath + ".RevertDraw" });
        }

        /// <summary>
        /// 开启绘图-擦除模式
        /// </summary>
        private void OpenErase()
        {
            // Follows the same open-then-act pattern as AddPath, then loads saved data and always
            // records the event.
            if (mLessonControllerOverlay.inkCanvas.Visibility == Visibility.Visible)
            {
                mLessonControllerOverlay.SetEditEraseModel();
            }
            else
            {
                mLessonControllerOverlay.SetToolBar(mBookToolBar);
                mLessonControllerOverlay.OpenDraw();
                mLessonControllerOverlay.SetEditEraseModel();

                LoadDrawData(string.Empty);
            }

            TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx210043", Passive = this.TextbookID, FromPos = mClassPath + ".OpenErase" });
        }

        /// <summary>
        /// 下课
        /// </summary>   
        private void ClassOver()
        {
            // While a course is in class, SDK mode exits the overlay and returns to the textbook
            // menu, and other modes hand over to the title bar's close callback. Outside class the
            // local teardown runs instead.
            if (CommonParamter.Instance.CourseIsClassing)
            {
                if (CommonParamter.Instance.IsSdk)
                {
                    this.TextbookOverlay_OnExit(null, null);
                    this.NavigateToMenueCallBack?.Invoke(MainMenuEnums.MenuTextbook);
                }
                else
                {
                    this.TopTitleUserControl.OnClickClosed?.Invoke();
                }
            }
            else
            {
                this.InnerClassOver();
            }
        }


        /// <summary>
        /// 下课
        /// </summary>
        private void InnerClassOver()
        {
            // Closes masks, resource windows and tools and saves the drawing before the teaching
            // toolbar is hidden and the controller toolbar is restored.
            mBookResHelper.CloseMaskWin(string.Empty);
            mBookResHelper.CloseResWindow(true, true);
            TextbookBaseToolBar.CloseAllTool();
            SaveDrawData(string.Empty);

            OnWhiteBoardWindowExit();
            this.OpenedDynamicClips = null;
            this.OpenedStaticClips = null;

            this.mLessonControllerOverlay.BaseToolBar.Visibility = Visibility.Hidden;
            this.mLessonControllerOverlay.UniversalToolbarVisible = false;
            // Pen color and mode are read before mBookToolBar is reassigned, then copied onto the
            // controller's toolbar so the same settings carry back from teaching.
            SolidColorBrush _selectDrawColor = this.mBookToolBar.SelectDrawColor;
            int _selectDrawModel = this.mBookToolBar.SelectDrawModel;

            this.textBookControllerControl.Visibility = Visibility.Visible;
            this.mBookToolBar = this.textBookControllerControl.BaseToolBar;
            this.mBookToolBar.SelectDrawColor = _selectDrawColor;
            this.mBookToolBar.SelectDrawModel = _selectDrawModel;
            this.mBookToolBar.SetResSwitchBtnText(SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.ResSwitch);

            // CloseDrawVisual, MoreToolsShow and ShowSideWindow check IsTeaching, so after this
            // they no longer do their teaching-only cleanup.
            SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.IsTeaching = false;

            //还原悬浮工具栏初始位置
            this.PdfSDK_OnZoomChanged(null, null);

            // The layout button text follows whether the reader currently shows a double sheet.
            if (ucReader.IsDoubleSheet())
            {
                mBookToolBar.SetPageLayoutBtnText(true);
            }
            else
            {
                mBookToolBar.SetPageLayoutBtnText(false);
            }

            // Queued on the dispatcher, so it runs after this method returns: after class the
            // side-bar toggle follows whether the favourites side bar is shown.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                mBookToolBar.ToolsViewModel.IsSideBarChecked = MyCollectionViewModel.Instance.IsShow;
            }));
        }

        /// <summary>
        /// 打开绘图工具栏(最低一级)
        /// </summary>
        private void OpenDrawVisual()
        {
            // 如果第一级已经展开，则打开绘图界面以方便直接选择绘图工具
            if (mLessonControllerOverlay.inkCanvas.Visibility == Visibility.Visible)
            {
                // With drawing already open, only OpenDraw is called again and no data is
                // reloaded.
                mLessonControllerOverlay.OpenDraw();
            }
            else
            {
            //打开绘图 -1级菜单 (空白页)
            mLessonControllerOverlay.SetToolBar(mBookToolBar);
            // The toolbar is bound before drawing opens, and saved drawing data is loaded only
            // after that.
            mLessonControllerOverlay.OpenDraw();

            LoadDrawData(string.Empty);
        }
        }

        /// <summary>
        /// 关闭底层绘图
        /// </summary>
        internal void CloseDrawVisual()
        {
            // Outside teaching this call does nothing.
            if (CommonParamter.Instance.IsTeaching)
            {
                ResetDrawModel();
            }
        }

        /// <summary>
        /// 更多工具栏显示
        /// </summary>
        private void MoreToolsShow(bool isDefaultToolBar)
        {
            // Resource windows are closed only in teaching mode, and the tracking id depends on
            // which toolbar raised the click.
            if (CommonParamter.Instance.IsTeaching)
            {
                Instance.mBookResHelper.CloseResWindow(true, true);
            }

            //更多工具
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = isDefaultToolBar ? "jx210040" : "jx210047",
                Passive = this.TextbookID,
                FromPos = mClassPath + ".MoreToolsShow",
            });
        }

        /// <summary>
        /// 获取侧边栏章节信息
        /// </summary>
        /// <returns></returns>
        private ChaptersInfo GetSidebarChaptersInfo()
        {
            // The value −1 means unset: it is replaced by the current page and kept, so a current
            // page of 12 fixes mSidebarPageNum at 12 for later calls until something else resets
            // it.
            mSidebarPageNum = mSidebarPageNum == -1 ? mTextbookHelper.GetCurPageNum() : mSidebarPageNum;

            SELMELIO.Models.ChapterInfoModel chapterInfo = Helpers.ChapterInfoHelpers.GetChapterInfo(TextbookID, mSidebarPageNum);
            // Null is returned when the page has no chapter. Otherwise the info carries a single
            // chapter id.
            if (chapterInfo == null)
            {
                return null;
            }
            var chaptersInfo = new ChaptersInfo()
            {
                BookId = TextbookID,
                BookName = TextbookName,
                ChapterName = chapterInfo.ChapterName,
                ChaptersId = new List<string> { chapterInfo.ChapterID }
            };

            return chaptersInfo;
        }

        /// <summary>
        /// 展开侧边栏
        /// </summary>
        /// <param name="isLeftMenu"></param>
        internal void ShowSideWindow(bool isLeftMenu)
        {
            // In teaching mode, resource windows, whiteboard mode and drawing are closed before
            // the side window is toggled.
            if (CommonParamter.Instance.IsTeaching)
            {
                Instance.mBookResHelper.CloseResWindow(true, true);

                if (mLessonControllerOverlay.isWhiteBoardModel)
                {
                    mLessonControllerOverlay.btnExit_Click(null, null);
                }

                ResetDrawModel();
            }

            ChaptersInfo chaptersInfo = GetSidebarChaptersInfo();
            if (chaptersInfo == null)
            {
                // When the chapter lookup fails a toast is shown and the side window is left as it
                // was.
                Instance.ShowToastInfo(new SELMELIO.Windows.ToastInfo { Content = "获取章节相关信息失败", IconType = SELMELIO.Windows.ToastMessageIconType.Failed });
                return;
            }

            // IsShowModel is set when the request is not from the left menu.
            MyCollectionViewModel.Instance.IsShowModel = !isLeftMenu;
            // Page coordinates are scaled from device pixels by the from-device transform and
            // truncated to int: 600 with M11 of 1/1.5 becomes 400.
            var dpi = VisualHelper.GetTransformFromDevice(this);
            MyCollectWindow.Instance.LeftPageScreenPointX = (int)(this.LeftPageScreenPointX * dpi.M11);
            MyCollectWindow.Instance.RightPageScreenPointX = (int)(this.RightPageScreenPointX * dpi.M11);
            MyCollectWindow.Instance.PageHeight = (int)(this.PageHeight * dpi.M22);
            MyCollectWindow.Instance.PageScreenPointY = (int)(this.PageScreenPointY * dpi.M22);

            MyCollectWindow.Instance.WhenMouseMoveDockHandler = ShowDockInfo;
            MyCollectWindow.Instance.HideDockHandler = HideDockInfo;

            // A closed singleton is rebuilt and IsShow is cleared, so the toggle below shows it
            // instead of hiding it.
            if (MyCollectWindow.Instance.IsClosed)
            {
                MyCollectionViewModel.Instance.IsShow = false;
                MyCollectWindow.Instance.ReIniWindow();
                MyCollectWindow.Instance.OnClickAddUserRes = AddUserResToMyCollection;
            }

            // IsShow drives the toggle: when set the window is hidden, otherwise it is shown and
            // loaded for the chapter.
            if (MyCollectionViewModel.Instance.IsShow)//隐藏
            {
                MyCollectWindow.Instance.Hide();
                MyCollectionViewModel.Instance.IsShow = false;
                mBookToolBar.ToolsViewModel.IsSideBarChecked = false;
            }
            else
            {
                MyCollectWindow.Instance.OnClickAddUserRes = AddUserResToMyCollection;
                MyCollectWindow.Instance.Show();

                MyCollectionViewModel.Instance.IsShow = true;
                MyCollectionViewModel.Instance.ShowCommand.Execute(chaptersInfo);

                mBookToolBar.ToolsViewModel.IsSideBarChecked = true;
                // The overlay becomes the owner only when no owner is set yet.
                if (MyCollectWindow.Instance.Owner == null)
                {
                    MyCollectWindow.Instance.Owner = this.mTextbookOverlay;
                }

                MyCollectWindow.Instance.Activate();
            }
        }

        private void RefresMyCollectWindowPosition()
        {
            // Repositioning happens only while the window is shown and docked.
            if (!MyCollectionViewModel.Instance.IsShow)
            {
                return;
            }
            if (MyCollectionViewModel.Instance.IsDocked == true)
            {
                var dpi = VisualHelper.GetTransformFromDevice(this);
                MyCollectWindow.Instance.LeftPageScreenPointX = (int)(this.LeftPageScreenPointX * dpi.M11);
                MyCollectWindow.Instance.RightPageScreenPointX = (int)(this.RightPageScreenPointX * dpi.M11);
                MyCollectWindow.Instance.PageHeight = (int)(this.PageHeight * dpi.M22);
                MyCollectWindow.Instance.PageScreenPointY = (int)(this.PageScreenPointY * dpi.M22);

                //位置重置
                MyCollectWindow.Instance.ProcessDock(MyCollectWindow.Instance.LeftPageScreenPointX - 50, MyCollectWindow.Instance.RightPageScreenPointX + 50, MyCollectWindow.Instance.DockSide);
            }
        }

        internal void SetMoveHandler()
        {
            // Coordinates are updated even when the window is closed. The handlers are filled in
            // only when missing, so existing ones are kept.
            var dpi = VisualHelper.GetTransformFromDevice(this);
            MyCollectWindow.Instance.LeftPageScreenPointX = (int)(this.LeftPageScreenPointX * dpi.M11);
            MyCollectWindow.Instance.RightPageScreenPointX = (int)(this.RightPageScreenPointX * dpi.M11);
            MyCollectWindow.Instance.PageHeight = (int)(this.PageHeight * dpi.M22);
            MyCollectWindow.Instance.PageScreenPointY = (int)(this.PageScreenPointY * dpi.M22);
            if (MyCollectWindow.Instance.IsClosed)
            {
                return;
            }
            if (MyCollectWindow.Instance.WhenMouseMoveDockHandler == null)
            {
                MyCollectWindow.Instance.WhenMouseMoveDockHandler = ShowDockInfo;
            }

            if (MyCollectWindow.Instance.HideDockHandler == null)
            {
                MyCollectWindow.Instance.HideDockHandler = HideDockInfo;
            }
        }

        /// <summary>
        /// Chooses a dock rectangle while the side window is dragged. At or left of the left page
        /// edge, the rectangle is shown only once leftX is 50 past the edge: with edge 300 and
        /// width 200, leftX 240 docks at x 100, while 270 hides it. With no room on the left it
        /// docks at x 0. The right side mirrors this against the work area.
        /// </summary>
        private void ShowDockInfo(double leftX, double rightX, double DockWidth)
        {
            var ddpi = VisualHelper.GetTransformFromDevice(this);
            int GoToPageRightWidth = 50;

            if (leftX <= this.LeftPageScreenPointX)
            {
                if (this.LeftPageScreenPointX - DockWidth >= 0)
                {
                    if (leftX <= this.LeftPageScreenPointX - GoToPageRightWidth)
                    {
                        mTextbookOverlay?.SetDockRect(this.LeftPageScreenPointX - DockWidth, this.PageScreenPointY, DockWidth, this.PageHeight);
                    }
                    else
                    {
                        mTextbookOverlay?.HideDockRect();
                    }
                }
                else
                {

                    mTextbookOverlay?.SetDockRect(0, this.PageScreenPointY, DockWidth, this.PageHeight);
                }
            }
            else if (rightX > this.RightPageScreenPointX + GoToPageRightWidth)
            {
                // The work-area width is divided by M11 to compare it in window units with the
                // right page edge.
                if (SystemParameters.WorkArea.Width / ddpi.M11 - this.RightPageScreenPointX >= DockWidth)
                    if (rightX >= this.RightPageScreenPointX + GoToPageRightWidth)
                    {
                        mTextbookOverlay?.SetDockRect(this.RightPageScreenPointX, this.PageScreenPointY, DockWidth, this.PageHeight);
                    }
                    else
                    {
                        mTextbookOverlay?.HideDockRect();
                    }
                else
                {
                    mTextbookOverlay?.SetDockRect(SystemParameters.WorkArea.Width / ddpi.M11 - DockWidth, this.PageScreenPointY, DockWidth, this.PageHeight);
                }
            }
            else
            {
                mTextbookOverlay?.HideDockRect();
            }
        }
        /// <summary>
        /// Removes any dock preview from the overlay.
        /// </summary>
        private void HideDockInfo()
        {
            mTextbookOverlay?.HideDockRect();
        }
        /// <summary>
        /// Reloads the side window's content for the sidebar page's chapter and shows a toast when
        /// that chapter can't be found.
        /// </summary>
        private void RefreshCollectionData()
        {
            ChaptersInfo chaptersInfo = GetSidebarChaptersInfo();
            if (chaptersInfo == null)
            {
                Instance.ShowToastInfo(new SELMELIO.Windows.ToastInfo { Content = "获取章节相关信息失败", IconType = SELMELIO.Windows.ToastMessageIconType.Failed });
                return;
            }

            MyCollectionViewModel.Instance.ShowCommand.Execute(chaptersInfo);
        }

        /// <summary>
        /// MyCollect面板 上传用户自定义资源
        /// </summary>
        /// <param name="chaptersInfo"></param>
        private void AddUserResToMyCollection(ChaptersInfo chaptersInfo)
        {
            // Exceptions raised while OnAction runs are logged and reported in a message box; the
            // reader window is activated whether or not the dialog opened.
            try
            {
                this.OnAction(() =>
                {
                    this.mBookResHelper.CloseResWindow(true, true);

                    CreateNewResParamter para = new CreateNewResParamter();

                    para.BookID = TextbookID;
                    para.BookName = TextbookName;
                    Tuple<string, string, string> pos = null;

                    Tuple<string, string, string> RighPageChapterInfo = null;

                    // Uses the same −1 rule as GetSidebarChaptersInfo but does not store the page
                    // it picks.
                    int pageNum = this.mSidebarPageNum == -1 ? mTextbookHelper.GetCurPageNum() : mSidebarPageNum;
                    para.PageNum = pageNum;
                    para.OriTreePos = GetOriTreePos(pageNum);

                    // The tuple holds chapter id, name and keywords; a null tuple leaves all three
                    // fields null.
                    pos = mTextBookReaderVM.GetChapterInfo(para.BookID, pageNum);
                    para.ChapterID = pos?.Item1;
                    para.ChapterName = pos?.Item2;
                    para.Keywords = pos?.Item3;

                    para.RightPageChapterID = RighPageChapterInfo?.Item1;
                    para.RightPageChapterName = RighPageChapterInfo?.Item2;
                    para.RightPageKeywords = RighPageChapterInfo?.Item3;

                    //点击添加
                    TrackerManager.Tracker.OnEvent(new EventActivity()
                    {
                        ActionId = "jx200045",
                        Passive = this.TextbookID,
                        FromPos = mClassPath + ".Textbook_OnCreateRes",
                        Params = string.Format("章节ID:" + pos?.Item1 + ",关键字:" + pos?.Item3)
                    });

                    // The dialog is modal; after it closes, a mouse-capture correction is queued
                    // on the dispatcher.
                    CreateNewRes winNewRes = new CreateNewRes(para);
                    winNewRes.IsOnline = this.IsOnline;
                    winNewRes.Owner = this;
                    winNewRes.CreatedUserResourceEvent += CreatNewRes_CreatedUserResourceEvent;
                    if (this.DataStatistic != null)
                    {
                        winNewRes.UploadDataCallback = this.DataStatistic.UploadCreateResData;
                    }

                    winNewRes.ShowDialog();
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        VisualHelper.CorrectMouseCapture(this);
                    }));
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                SELMELIO.Windows.CustomMessageBox.Info("新建资源画面启动失败！", "确定", "", this, WindowStartupLocation.CenterScreen);
            }
            finally
            {
                this.Activate();
            }
        }




        /// <summary>
        /// 退出点读机
        /// </summary>
        private void ExitReadBook()
        {
            // Outside SDK mode during class, closing goes through the title bar's callback. Every
            // other case, including SDK mode in class, exits the overlay and navigates to the
            // textbook menu. Errors are logged and not rethrown.
            try
            {
                if (!CommonParamter.Instance.IsSdk && CommonParamter.Instance.CourseIsClassing)
                {
                    this.TopTitleUserControl.OnClickClosed?.Invoke();
                }
                else
                {
                    this.TextbookOverlay_OnExit(null, null);
                    this.NavigateToMenueCallBack?.Invoke(MainMenuEnums.MenuTextbook);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }
        #endregion
    }
}
