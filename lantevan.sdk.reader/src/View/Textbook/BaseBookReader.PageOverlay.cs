/*
 * Keeps the textbook window's overlays, drawing layer and toolbars in step with the pages on
 * screen. Each way of turning pages saves the current spread's drawing, removes temporary
 * annotations, applies the page-range limits when OpenBookWithLimit is set and asks
 * mTextbookHelper to move. On success the handler calls InternalOnPageIndexChanged, which clears
 * the drawing mode, closes resource windows, loads the new spread's drawing and then refreshes
 * hints, notes, audit data, collections and the image list. ResetPageControl turns page corners
 * into screen points for the overlay, and a layout change calls it again. ClassBegin replaces
 * mBookToolBar with the lesson overlay's toolbar, so later toolbar calls act on that toolbar.
 */
using lantevan.sdk.utility.Package;
using Microsoft.WindowsAPICodePack.Dialogs;
using SELMELIO.Extensions;
using SELMELIO.Threading;
using lantevan.sdk.models;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Common.Package;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View.TextbookAnswer;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents.Serialization;
using System.Windows.Media;
using System.Windows.Threading;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Magnifier;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.HttpProxy;
using SELMELIO.Logs;
using SELMELIO.OsInfo;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Windows;
using SELMELIO.Data;
using SELMELIO.Networks;
using Point = System.Windows.Point;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader: Window
    {
        #region 教学标注相关窗口--

        /// <summary>
        /// 屏幕数据返回后刷新左右屏坐标
        /// </summary>
        internal int LeftPageScreenPointX { get; private set; }
        /// <summary>
        /// Set from the screen X of the right edge in ResetPageControl. In single-page layout this
        /// is the right edge of the one visible page.
        /// </summary>
        internal int RightPageScreenPointX { get; private set; }
        /// <summary>
        /// Absolute screen distance between the left page's corners at page Y 0 and page Y
        /// SinglePageHeight.
        /// </summary>
        internal int PageHeight { get; private set; }
        /// <summary>
        /// Screen Y of the left page's corner at page Y SinglePageHeight, as computed in
        /// ResetPageControl.
        /// </summary>
        internal int PageScreenPointY { get; private set; }



        /// <summary>
        /// 刷新默认缩放倍数及基准页面坐标
        /// </summary>
        internal void ResetPageControl()
        {
            // The zoom ratio below divides by defaultSacle, so a zero value skips the whole
            // refresh and leaves the stored coordinates and the overlay as they were.
            if (defaultSacle == 0)
            {
                return;
            }

            // The work is queued on the dispatcher, so the properties and the overlay change after
            // this method returns. A caller that reads LeftPageScreenPointX straight after the
            // call still sees the previous values.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // 左页左上
                int x = 0, y = 0;
                // Converts page point (0, SinglePageHeight) of the current left page into client
                // pixels, then into screen pixels. The pair computed next uses page point (0, 0),
                // and PageHeight is taken from these two.
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(0, ucReader.SinglePageHeight), ref x, ref y);
                var leftDownPoint = this.ucReader.PointToScreen(new System.Drawing.Point(x, y));

                // 左页右上
                x = 0; y = 0;
                ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(0, 0), ref x, ref y);
                var leftUpPoint = this.ucReader.PointToScreen(new System.Drawing.Point(x, y));

                // 右页左上
                System.Drawing.Point rightDownPoint;
                System.Drawing.Point rightUpPoint;
                // The layout flag, page indices and TotalCount (the entry count of
                // DicIndexByPageNum) are pushed to the view model before the corner math uses the
                // flag.
                var dlb_flg = ucReader.IsDoubleSheet();
                mTextBookReaderVM.IsDoubleSheet = dlb_flg;
                int LeftPage = ucReader.CurLeftPage;
                mTextBookReaderVM.LeftPageIndex = LeftPage;
                mTextBookReaderVM.TotalCount = this.DicIndexByPageNum.Count;



                if (dlb_flg)
                {
                    // In double layout the right edge lies two page widths from the left page's
                    // origin. With SinglePageWidth 600 the right corners are taken at page X 1200.
                    mTextBookReaderVM.RightPageIndex = LeftPage + 1;
                    // 右页左上
                    x = 0; y = 0;
                    ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth * 2, ucReader.SinglePageHeight), ref x, ref y);
                    rightDownPoint = this.ucReader.PointToScreen(new System.Drawing.Point(x, y));

                    // 右页右上
                    x = 0; y = 0;
                    ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth * 2, 0), ref x, ref y);
                    rightUpPoint = this.ucReader.PointToScreen(new System.Drawing.Point(x, y));

                }
                else
                {
                    // In single layout RightPageIndex is 0, and the right corners are taken at one
                    // page width, which is the far edge of the only page shown.
                    mTextBookReaderVM.RightPageIndex = 0;
                    // 右页左上
                    x = 0; y = 0;
                    ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth, ucReader.SinglePageHeight), ref x, ref y);
                    rightDownPoint = this.ucReader.PointToScreen(new System.Drawing.Point(x, y));

                    // 右页右上
                    x = 0; y = 0;
                    ucReader.ConvertPageCoordToClientCoord(ucReader.CurLeftPage, new System.Drawing.Point(ucReader.SinglePageWidth, 0), ref x, ref y);
                    rightUpPoint = this.ucReader.PointToScreen(new System.Drawing.Point(x, y));
                }
                // Ratio of the current to the default scale, passed to the overlay so it can size
                // its controls for the present zoom.
                double zoomScale = currentSacle / defaultSacle;

                LeftPageScreenPointX = leftDownPoint.X;
                RightPageScreenPointX = rightDownPoint.X;
                // Example: corner Y values of 100 and 900 on screen give a PageHeight of 800,
                // whichever corner is higher.
                PageHeight = Math.Abs((leftUpPoint.Y) - (leftDownPoint.Y));
                PageScreenPointY = leftDownPoint.Y;

                // The overlay receives all four corners in screen pixels plus the zoom ratio and
                // the layout flag, in this order.
                this.mTextbookOverlay.ResetPageControl(
                     new System.Windows.Point(leftDownPoint.X, leftDownPoint.Y),
                     new System.Windows.Point(leftUpPoint.X, leftUpPoint.Y),
                     new System.Windows.Point(rightDownPoint.X, rightDownPoint.Y),
                     new System.Windows.Point(rightUpPoint.X, rightUpPoint.Y),
                     zoomScale,
                     dlb_flg);

                // Runs inside the same dispatcher callback, after the new screen coordinates have
                // been stored.
                RefresMyCollectWindowPosition();
            }));

        }

        /// <summary>
        /// 保存绘制数据
        /// </summary>
        internal void SaveDrawData(string key = "")
        {
            // With draw mode closed nothing is saved. GotoPageByPageNum relies on this check
            // because it calls the method without testing the mode itself.
            if (!mLessonControllerOverlay.IsDrawModelOpened)
            {
                return;
            }
            if (string.IsNullOrEmpty(key))
            {
                // The key is built from the current left page: "l4r5" for a double spread starting
                // at page 4, "l4" for single layout. LoadDrawData builds the same key, so the
                // saved strokes are found again only while the layout matches.
                key = ucReader.IsDoubleSheet() ? $"l{ucReader.CurLeftPage}r{ucReader.CurLeftPage + 1}" : $"l{ucReader.CurLeftPage}";
            }

            mLessonControllerOverlay.SaveDrawData(key);
        }

        /// <summary>
        /// 加载绘制数据
        /// </summary>
        internal void LoadDrawData(string key = "")
        {
            //标注为关闭状态则不初始化标注数据
            if (!mLessonControllerOverlay.IsDrawModelOpened)
            {
                return;
            }

            if (string.IsNullOrEmpty(key))
            {
                // Takes the first visible window that WinStateHelper has data for. That window's
                // PageId and ResId form the key, such as "pId{PageId}rId{ResId}", so drawing over
                // a resource window is stored apart from drawing on the page spread.
                var prevWin = Application.Current.Windows.OfType<Window>().Where(win => {
                    var data = WinStateHelper.GetAData(win);
                    if (win.Visibility == Visibility.Visible && data != null)
                    {
                        return true;
                    }
                    return false;
                }).FirstOrDefault();
                if (prevWin != null)
                {
                    var data = WinStateHelper.GetAData(prevWin);
                    key = $"pId{data.PageId}rId{data.ResId}";
                }
                else
                {
                    // Same page-spread key as SaveDrawData, used when no visible window carries
                    // state data.
                    key = ucReader.IsDoubleSheet() ? $"l{ucReader.CurLeftPage}r{ucReader.CurLeftPage + 1}" : $"l{ucReader.CurLeftPage}";
                }
            }

            mLessonControllerOverlay.LoadDrawData(key);
        }

        /// <summary>
        /// 重置绘制模式
        /// </summary>
        internal void ResetDrawModel(bool keepOpen = false)
        {
            // The toolbar's pen, rubber and shape states are unchecked whatever keepOpen is. Only
            // the overlay's reset receives the flag.
            mLessonControllerOverlay.ResetDrawModel(keepOpen);

            mBookToolBar.ToolsViewModel.IsDrawPenChecked = false;
            mBookToolBar.ToolsViewModel.IsDrawRubberChecked = false;
            mBookToolBar.ToolsViewModel.IsDrawShapeChecked = false;
        }
        #endregion


        #region 画板小工具的操作   --

        /// <summary>
        /// 界面热区显示、隐藏  切换的操作
        /// </summary>
        private void BookToolBar_OnShowOrHideHotZone()
        {
            // Toggles the hot zones through the shared handler with null arguments. The button
            // color is then set from the switch value left after the toggle.
            Textbook_OnShowOrHideHotZone(null, null);
            mBookToolBar.SetHotZoneBtnColor(CommonParamter.Instance.HotZoneSwitch);
        }

        /// <summary>
        /// 单双屏的操作
        /// </summary>
        private void BookToolBar_OnChangePageLayout()
        {
            // Highlight controls are tied to the old page positions, so they are cleared before
            // the layout changes.
            mTextbookOverlay?.ClearBlingControls();
            // The handler returns the layout now in effect, and the button text is set to match
            // it.
            var curPgLayy = Textbook_OnChangePageLayout();
            if (curPgLayy == TextbookPageLayout.Double)
            {
                mBookToolBar.SetPageLayoutBtnText(true);
            }
            else
            {
                mBookToolBar.SetPageLayoutBtnText(false);
            }

            // Recomputes the page corners for the new layout, for example the right edge moving
            // from one to two page widths.
            ResetPageControl();
           
            // For journals the refresh ends here: the sidebar page number, image list and audit
            // info are left as they are.
            if (IsJournal)
            {
                return;
            }

            mSidebarPageNum =mTextbookHelper.GetCurPageNum(); 
            // Ending and then starting the image list rebuilds it for one page or two, depending
            // on the new layout.
            EndEmbededImageList();
            StartEmbededImageList();
            GetAuditInfo();
        }
        #endregion


        /// <summary>
        /// 开始上课
        /// </summary>
        public void ClassBegin()
        {
            // The collection window is hidden and the sidebar unchecked on the current toolbar,
            // before mBookToolBar is replaced below.
            if (MyCollectionViewModel.Instance.IsShow)
            {
                ((Window)MyCollectWindow.Instance).Hide();
                MyCollectionViewModel.Instance.IsShow = false;
                mBookToolBar.ToolsViewModel.IsSideBarChecked = false;
            }

            ClosePdfCommentToolbar();
            mBookResHelper.CloseMaskWin("");
            mBookResHelper.CloseResWindow(true, true);
            TextbookBaseToolBar.CloseAllTool();
            CommonParamter.Instance.IsTeaching = true;
            // The note list is closed only when the course is not already in class.
            if (!CommonParamter.Instance.CourseIsClassing)
            {
                mTextbookOverlay.CloseNoteList();
            }

            //保留当前画笔设置
            var drawColor = mBookToolBar.SelectDrawColor;
            // Color and mode are read from the old toolbar here and copied onto the lesson toolbar
            // further down, so the pen carries over into class.
            var drawModel = mBookToolBar.SelectDrawModel;
            textBookControllerControl.Visibility = Visibility.Hidden;
            // The lesson toolbar is created and set up on the first class start only. Later starts
            // reuse it.
            if (mLessonControllerOverlay.BaseToolBar == null)
            {
                mLessonControllerOverlay.BaseToolBar = new ShowModelTextbookToolBar();
                InitTextbookToolBar(mLessonControllerOverlay.BaseToolBar);
                mLessonControllerOverlay.SetTextbookBaseToolBarState();
            }
            // From here on mBookToolBar refers to the lesson overlay's toolbar, so ResetDrawModel,
            // the hot-zone button and the resource switch button all act on it.
            mBookToolBar = mLessonControllerOverlay.BaseToolBar;
            mBookToolBar.SetCollectionData(false);
            mBookToolBar.SelectDrawColor = drawColor;
            mBookToolBar.SelectDrawModel = drawModel;
            mBookToolBar.Visibility = Visibility.Visible;
            mBookToolBar.GetToolsModelData();
            mLessonControllerOverlay.UniversalToolbarVisible = true;
            SetToolbarDefaultFeature(true, PlayerFeatures.Default);

            mTextbookOverlay.mTopTitleUserControl.Visibility = Visibility.Collapsed;
            mTextbookOverlay.mTopTitleUserControl.ResetText();
            // The lesson overlay is maximized, shown and made topmost before activation is
            // requested.
            if (mLessonControllerOverlay.WindowState != WindowState.Maximized)
            {
                mLessonControllerOverlay.WindowState = WindowState.Maximized;
            }
            if (mLessonControllerOverlay.Visibility != Visibility.Visible)
            {
                mLessonControllerOverlay.Show();
            }
            mLessonControllerOverlay.InternalSetTopmostState(true);
            // Activation is queued at Loaded priority, so it runs after the showing and topmost
            // changes have been processed.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                mLessonControllerOverlay.Activate();
            }), DispatcherPriority.Loaded);
            TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = "jx210038", Passive = TextbookID, FromPos = mClassPath + ".ClassBegin" });
        }

        /// <summary>
        /// 关闭其他窗口
        /// </summary>
        private void CloseOtherWindow()
        {
            OnWhiteBoardWindowExit();
            mAuditResourcesWindow?.Hide();
        }

        /// <summary>
        /// 下载课程包zip包
        /// </summary>
        private void DownloadClassZip()
        {
            // Without chapter data an error toast is shown and no dialog opens.
            var chapterInfo = GetSidebarChaptersInfo();
            if (chapterInfo == null)
            {
                ShowToastInfo(new ToastInfo { Content = "未取得章节数据", IconType = ToastMessageIconType.Error });
                return;
            }
            // The selection dialog starts from the book and the first chapter id of the current
            // sidebar chapter.
            ChaptersSelectionWin win = new ChaptersSelectionWin(chapterInfo.BookId, chapterInfo.ChaptersId.FirstOrDefault());
            win.Owner = this;
            // ShowDialog returns a nullable bool; the export continues only when it is true.
            bool? result = win.ShowDialog();

            if (result.HasValue && result.Value)
            {
                //下载zip包
                CommonSaveFileDialog dialog = new CommonSaveFileDialog();
                dialog.DefaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // The file name is the chapter name with invalid characters removed, cut to 30
                // characters. A 45-character name keeps its first 30.
                string name = chapterInfo.ChapterName.RemoveInvalidChars();
                name = name.Length > 30 ? name.Substring(0, 30) : name;
                dialog.DefaultFileName = name;
                dialog.DefaultExtension = PackageMeta.Ext;
                // The package extension is appended even if the user types a name without it.
                dialog.AlwaysAppendDefaultExtension = true;
                dialog.Title = "保存";
                dialog.Filters.Add(new CommonFileDialogFilter("课程包", "*" + PackageMeta.Ext));
                var finalResult = dialog.ShowDialog();
                if (finalResult != CommonFileDialogResult.Ok)
                {
                    return;
                }
                else
                {
                    TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = "jx210039", Passive = TextbookID, FromPos = mClassPath + ".DownloadClassZip" });
                    // Only chapters whose IsChecked is exactly true are exported; unchecked and
                    // undetermined (null) items are left out.
                    var chapIdList = win.ChaptersTree.Where(item => item.IsChecked == true).Select(item => item.ID).ToList();
                    ExportWin exportWin = new ExportWin();
                    // The export window receives the book, the checked chapter ids and the chosen
                    // path, and is shown modally.
                    exportWin.Init(chapterInfo.BookId, chapIdList, dialog.FileName);
                    exportWin.Owner = this;
                    exportWin.ShowDialog();
                }
            }
        }

        #region 阅读器相关功能
        #region 重载父类方法--
        /// <summary>
        /// 上一页
        /// </summary>
        protected void TextbookOverlay_OnGotoPrePage(object sender, EventArgs e)
        {
            try
            {
                // The drawing is saved before the turn because its key is built from CurLeftPage,
                // which changes once the page moves.
                if (mLessonControllerOverlay.IsDrawModelOpened)
                {
                    SaveDrawData();
                }

                //删除所有临时资源
                DeleteTempAnnot();
                //当前页码
                int intCurPageIndex = mTextbookHelper.GetCurPageNum();
                
                
                // With a limit, the turn is blocked in three cases: the previous index has no page
                // number, the current number is at or below mLimitMinPageNum, or either number is
                // 1000 or more. With a minimum of 5, current page 5 stays put.
                if (OpenBookWithLimit)
                {
                    //开启后应该回到的页码
                    var curPreIndex = ucReader.CurLeftPage - 1;
                    if (!DicIndexByPageNum.ContainsKey(curPreIndex))
                    {
                        return;
                    }
                    int curPreNum = DicIndexByPageNum[curPreIndex];
                    if (intCurPageIndex <= mLimitMinPageNum)
                    {
                        return;
                    }
                    //过滤该PDF的额外页面
                    if (curPreNum >= 1000 || intCurPageIndex >= 1000)
                    {
                        return;
                    }
                }
                // When the helper reports that it could not move, no refresh is done.
                if (!mTextbookHelper.GotoPrePage())
                {
                    return;
                }
                // The new page number is given as the old number minus one (12 becomes 11) rather
                // than read back from the helper.
                InternalOnPageIndexChanged(true, intCurPageIndex - 1);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so a failed turn leaves the reader on the
                // current page without a message.
                SELMELIO.Logs.LogHelper.Instance.Error(" 上一页翻页处理失败[imgBtnPrePage_Click]" + ex.ToString());
            }


        }

        /// <summary>
        /// 下一页
        /// </summary>
        protected void TextbookOverlay_OnGotoNextPage(object sender, EventArgs e)
        {
            try
            {
                if (mLessonControllerOverlay.IsDrawModelOpened)
                {
                    SaveDrawData();
                }
                //结束所有临时资源
                DeleteTempAnnot();
                //当前页码
                var curNum = mTextbookHelper.GetCurPageNum();
                if (OpenBookWithLimit)
                {
                    // In double layout the limit is checked against the right page's number. An
                    // index of 0 is moved to 1, and the last PDF index is moved back by one: with
                    // 20 pages and left page 18, index 19 becomes 18.
                    if (ucReader.IsDoubleSheet())
                    {
                        if (DicIndexByPageNum == null || DicIndexByPageNum.Count == 0)
                        {
                            return;
                        }
                        var pageCount = ucReader.GetPDFPageCount();
                        var curRightIndex = ucReader.CurLeftPage + 1;
                        if (curRightIndex == 0)
                        {
                            curRightIndex++;
                        }
                        else if (curRightIndex == pageCount - 1)
                        {
                            curRightIndex--;
                        }
                        if (!DicIndexByPageNum.ContainsKey(curRightIndex))
                        {
                            return;
                        }
                        curNum = DicIndexByPageNum[curRightIndex];
                    }
                    // The upper limit is exclusive. With mLimitMaxPageNum 50, a page showing
                    // number 50 cannot turn forward, and numbers from 1000 up are always blocked.
                    if (curNum >= mLimitMaxPageNum || curNum >= 1000)
                    {
                        return;
                    }
                }

                if (!mTextbookHelper.GotoNextPage())
                {
                    return;
                }
                // Unlike the previous-page handler, the new number is read back from the helper
                // after the move.
                InternalOnPageIndexChanged(true, mTextbookHelper.GetCurPageNum());
            }
            catch (Exception ex)
            {

                SELMELIO.Logs.LogHelper.Instance.Error("下一页翻页处理失败[imgBtnNextPage_Click]" + ex.ToString());
            }
        }

        public void GotoPageByPageNum(int nPageNum)
        {
            try
            {
                // Saved before the jump, so the strokes are kept under the page they were drawn on.
                SaveDrawData();
                //结束所有临时资源
                DeleteTempAnnot();
                // Numbers from 1000 up skip the range check and go straight to the helper. With
                // limits 3 and 40, pages 2 and 40 are refused, while 39 and 1005 are passed on.
                if (OpenBookWithLimit)
                {
                    if (nPageNum < 1000)
                    {
                        if (nPageNum >= mLimitMaxPageNum || nPageNum < mLimitMinPageNum)//过滤该PDF的额外页面
                        {
                            SELMELIO.Windows.CustomMessageBox.Info("已超过允许的页面范围", "确定", "", this, System.Windows.WindowStartupLocation.CenterOwner);
                            return;
                        }
                    }
                }
                // A false result from the helper shows the invalid-range message, and the page
                // state is left unchanged.
                if (!mTextbookHelper.GotoPageByPageNum(nPageNum))
                {
                    SELMELIO.Windows.CustomMessageBox.Info("请输入有效的页面范围", "确定", "", this, System.Windows.WindowStartupLocation.CenterOwner);
                    return;
                }

                // The chapter popup is closed only after a successful jump.
                mTextbookOverlay.popChapter.IsOpen = false;
                InternalOnPageIndexChanged(true, nPageNum);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("根据页码跳转失败！[GotoPageByPageNum]" + ex.ToString());
            }
        }

        /// <summary>
        /// 翻页方法回调
        /// </summary>
        protected virtual void InternalOnPageIndexChanged(bool closeRes = true, int? pageNum = null)
        {
            // Every page turn clears hints and clears the drawing layer (the callers saved the old
            // page's drawing before turning); the new page's drawing is loaded once the resource
            // windows are closed.
            mTextbookOverlay?.ClearBlingControls();
            //隐藏老师端查看学生端IP窗口
            mAuditResourcesWindow?.Hide();

            //获取curPageNum
            mSidebarPageNum = pageNum.HasValue ? pageNum.Value : mTextbookHelper.GetCurPageNum();
            // Resetting with keepOpen true clears the old page's strokes and unchecks the pen
            // tools without closing draw mode, so LoadDrawData below still runs.
            ResetDrawModel(true);

            //关闭所有资源窗口
            if (closeRes)
            {
                mBookResHelper.CloseResWindow(true, true);
            }
            // When closeRes is false, a resource window with state data can stay visible, and its
            // key is then loaded instead of the page spread key.
            LoadDrawData();

            //热区切换
            HideAnnotTooltip();
            SetResNotDownloadPopStatus();
            //显示课堂活动
            PageAnswerChangePage();
            // The current hot-zone switch is applied again so the new page shows or hides its hot
            // zones the same way.
            mTextbookHelper.SetCurViewHotZoneSwitch(CommonParamter.Instance.HotZoneSwitch);
            //笔记
            if (mTextbookOverlay.IsNoteListOpened)
            {
                mTextbookOverlay.OpenNoteList(TextbookID);
            }
            //处理DB
            if (CommonParamter.Instance.IsInternalUse && auditNGResInfo != null)
            {
                var pageindex = auditNGResInfo.Item1;
                var pageNumOfAudit = DicPageNumByIndex[pageindex];
                if (auditNGResInfo.Item2 != null)
                {
                    var resId = auditNGResInfo.Item2.ResId;
                    var position = auditNGResInfo.Item2.Position;
                    this.AddTempResInfo(resId, pageNumOfAudit, position, false);
                }
                auditNGResInfo = null;
            }
            GetAuditInfo();
            CloseAuditWindow();
            //收藏
            var chapterInfo = GetSidebarChaptersInfo();

            // The collection data is reloaded only when the sidebar chapter differs (by Equals)
            // from the one already shown.
            if (chapterInfo != null && !chapterInfo.Equals(lantevan.sdk.reader.ViewModel.MyCollectionViewModel.Instance.ChapterInfo))
            {
                lantevan.sdk.reader.ViewModel.MyCollectionViewModel.Instance.ClearData();
                lantevan.sdk.reader.ViewModel.MyCollectionViewModel.Instance.ShowCommand.Execute(chapterInfo);
            }

            //显示切换提示
            StartEmbededImageList();
        }

        /// <summary>
        /// 最小化按钮
        /// </summary>
        public void TextbookOverlay_OnMinimize(object sender, EventArgs e)
        {
            // Subwindows are minimized at once, while the event is raised later on the dispatcher,
            // after the current handler returns.
            MinimizeSubWindows();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                OnMinimizeClick?.Invoke(sender, e);
            }));
        }

        private void TopTitleOnClickMinimized()
        {
            // Passes this window as the sender and null event arguments.
            TextbookOverlay_OnMinimize(this, null);
        }

        /// <summary>
        /// 鼠标按下，记录交互时间
        /// </summary>
        protected virtual void TextbookOverlay_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any mouse press or move in the overlay refreshes mLastInteractiveTime.
            mLastInteractiveTime = DateTime.Now;
            noteWin?.HideNote();
        }

        /// <summary>
        /// 鼠标移动，记录交互时间
        /// </summary>
        protected void TextbookOverlay_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mLastInteractiveTime = DateTime.Now;
        }

        /// <summary>
        /// 禁止操作系统关闭阅读器(alt+F4)
        /// 禁止按系统退出
        /// </summary>
        private void BaseBookReader_Closing(object sender, CancelEventArgs e)
        {
            // Every close request is cancelled, so Alt+F4 or a system close leaves the window
            // open.
            e.Cancel = true;
        }


        /// <summary>
        /// 章节窗口退出操作
        /// </summary>
        protected virtual void TextbookOverlay_OnExit(object sender, EventArgs e)
        {
            try
            {
                // The book id and edit flag are read before CloseBook, and the save below uses
                // these values. The answer dictionary itself is still read from the instance when
                // the save runs.
                var strBookID = this.TextbookID;
                var fdfFlg = this.FdfEditFlg;
                TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = "jx200016", Passive = TextbookID, FromPos = mClassPath + ".TextbookOverlay_OnExit" });
                try
                {
                    //关闭教材并保存教材自动纠错数据
                    CloseBook();

                    //保存学生答题缓存数据
                    if (ExitReaderSaveAnswerDataCallBack == null)
                    {
                        //异步处理，不用等待，保证用户体验
                        TaskEx.Run(() =>
                        {
                            // Answers are saved only when cached answer data exists or the edit
                            // flag is set.
                            if (this.DicAnswerData.Count > 0 || fdfFlg)
                            {
                                this.SavePageAnswerData(strBookID, fdfFlg);
                            }

                        });
                    }
                    else
                    {
                        // When a callback is registered, it is started asynchronously with the
                        // captured id and flag, and the default save is skipped.
                        ExitReaderSaveAnswerDataCallBack.BeginInvoke(strBookID, fdfFlg, null, null);
                    }

                    if (MyCollectionViewModel.Instance.IsShow)
                    {
                        ((Window)MyCollectWindow.Instance).Hide();
                        MyCollectionViewModel.Instance.IsShow = false;
                        mBookToolBar.ToolsViewModel.IsSideBarChecked = false;
                    }
                }
                finally
                {
                    // The second tracking event is sent even if closing throws. The exception then
                    // reaches the outer catch and is logged.
                    TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = "jx200017", Passive = TextbookID, FromPos = mClassPath + ".TextbookOverlay_OnExit" });
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("退出阅读页失败[imgBtnGoBack_Click]！" + ex.ToString());
            }
        }



        #endregion

        #region 自定义方法--
        /// <summary>
        /// 获取教材页面的资源下载状态，供章节标记
        /// </summary>
        private void GetTextBookResourceDownloadStatus(string strBookID)
        {
            try
            {
                // The map is cleared first, so each early return below leaves it empty.
                mDicPageResourceDownloadStatus.Clear();

                if (DicPageNumByIndex == null || DicPageNumByIndex.Count == 0)
                {
                    return;
                }
                //获取资源下载状态集合
                var resList = mResDA.GetResourcesInfoByTbid(strBookID);
                if (resList == null || resList.Count == 0)
                {
                    return;
                }

                // Every key of DicPageNumByIndex starts at -1. Keys that match a resource's
                // PageNum are then set to 0, and resources with no matching key are ignored.
                mDicPageResourceDownloadStatus = DicPageNumByIndex.ToDictionary(x => x.Key, y => -1);
                //获取已下载资源的状态字典集合
                foreach (var ele in resList)
                {
                    if (mDicPageResourceDownloadStatus.ContainsKey(ele.PageNum))
                    {
                        mDicPageResourceDownloadStatus[ele.PageNum] = 0;
                    }
                }

                //获取章节信息
                ChaptersDataAccess chaptersSysnInfoDA = new ChaptersDataAccess();
                ChaptersModelList chaptersList = chaptersSysnInfoDA.GetChaptersByTbId(strBookID);
                if (chaptersList == null || chaptersList.Count == 0)
                {
                    return;
                }

                //获取章节下载状态集合
                TransferChaptersDataAccess transferChaptersDataAccess = new TransferChaptersDataAccess();
                TransferChapterModelList transChapList = transferChaptersDataAccess.GetTransedChapters(strBookID);
                if (transChapList == null || transChapList.Count == 0)
                {
                    return;
                }

                //获取章节状态键值对
                IDictionary<string, int> dicChaterDownLoadStatus = transChapList.ToDictionary(x => x.ChapterId, y => y.TransState);


                //针对每一个PDF内部页
                int nStartPageNum = -1;
                int nEndPageNum = -1;
                ChaptersModel desChapter = null;
                foreach (var tmpPageNum in DicPageNumByIndex.Keys)
                {
                    // Picks, among chapters whose bounds both parse and include the page
                    // inclusively, the one with the highest Level. With chapter A spanning 1–20 at
                    // level 1 and B spanning 5–8 at level 2, page 6 maps to B.
                    desChapter = chaptersList.Where(x => { return int.TryParse(x.StartIndex, out nStartPageNum) && nStartPageNum <= tmpPageNum && int.TryParse(x.EndIndex, out nEndPageNum) && nEndPageNum >= tmpPageNum; }).OrderByDescending(x => x.Level).FirstOrDefault();
                    if (desChapter != null)
                    {
                        int chapDlStatus = -1;
                        // Pages whose chapter has no transfer record keep -1 or 0 from the earlier
                        // passes.
                        if (dicChaterDownLoadStatus.TryGetValue(desChapter.ID, out chapDlStatus))
                        {
                            mDicPageResourceDownloadStatus[tmpPageNum] = chapDlStatus;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves the status map empty instead of partly filled.
                mDicPageResourceDownloadStatus.Clear();
                LogHelper.Instance.Error(ex.ToString());
            }

        }
        #endregion
        #endregion
        /// <summary>
        /// 开始图集轮波
        /// </summary>
        private void StartEmbededImageList()
        {
            // Queued at Background priority, so it runs after the page change has been laid out.
            // In double layout the list holds the left and right pages, otherwise only the current
            // one.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                List<TextbookPageInfo> pageInfos = new List<TextbookPageInfo>();

                pageInfos.Add(new TextbookPageInfo { PageIndex = mTextbookHelper.GetCurPageIndex(), PageNum = mTextbookHelper.GetCurPageNum() });
                if (IsDoubleSheet())
                {
                    pageInfos.Add(new TextbookPageInfo { PageIndex = mTextbookHelper.GetDoubleRightPageIndex(), PageNum = mTextbookHelper.GetDoubleRightPageNum() });
                }


                mTextbookOverlay.embededImageList.Start(pageInfos);
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// 结束图集轮播
        /// </summary>
        private void EndEmbededImageList()
        {
            mTextbookOverlay.embededImageList.End();
        }

        /// <summary>
        /// 显示所有笔记列表窗口
        /// </summary>
        public void ShowAllNoteList()
        {
            // Nothing is shown when no book is open or the textbook id is empty.
            if (!BookIsOpen() || string.IsNullOrEmpty(TextbookID))
            {
                return;
            }

            mTextbookOverlay.ShowTextbookNoteList(TextbookID);
        }

        /// <summary>
        /// 显示图集切换提示
        /// </summary>
        private void ShowEmbededImageList()
        {
            mTextbookOverlay.embededImageList.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 隐藏图集切换提示
        /// </summary>
        private void HideEmbededImageList()
        {
            mTextbookOverlay.embededImageList.Visibility = Visibility.Hidden;
        }


        #region 画板小工具区域--

        /// <summary>
        /// 阅读器内部画板小工具初始化操作
        /// </summary>
        private void InitToolBar()
        {
            // Three workers are created and their handlers attached. Only the import worker
            // supports cancellation.
            mHotZoneSwitch = new BackgroundWorker();
            mHotZoneSwitch.DoWork += MHotZoneSwitch_DoWork;
            mHotZoneSwitch.RunWorkerCompleted += MHotZoneSwitch_RunWorkerCompleted;
            //打开书的时候，检查热区
            mSysncBookWorker = new BackgroundWorker();
            mSysncBookWorker.DoWork += MSysncBookWorker_DoWork;
            mSysncBookWorker.RunWorkerCompleted += MSysncBookWorker_RunWorkerCompleted;

            mImportResWorker = new BackgroundWorker();
            mImportResWorker.WorkerSupportsCancellation = true;
            mImportResWorker.DoWork += MImportResWorker_DoWork;
            mImportResWorker.RunWorkerCompleted += MImportResWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// 阅读页标注显示/隐藏(行内方法)
        /// </summary>
        protected virtual void Textbook_OnShowOrHideAnnots()
        {
            // The shared resource switch is toggled first, then the annotations and the button
            // text follow the new value, and the hand tool is selected. A failure is only logged.
            try
            {
                //切换资源开关状态
                CommonParamter.Instance.ResSwitch = !CommonParamter.Instance.ResSwitch;
                //处理标注外观
                mTextbookHelper.ShowOrHideAnnots(CommonParamter.Instance.ResSwitch);
                mBookToolBar.SetResSwitchBtnText(CommonParamter.Instance.ResSwitch);
                ucReader.SetHandTool();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("阅读页资源开关处理失败[Textbook_OnShowOrHideAnnots]！" + ex.ToString());
            }
        }

        #endregion
    }
}
