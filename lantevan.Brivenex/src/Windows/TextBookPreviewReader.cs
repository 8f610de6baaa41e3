/*
 * Shows a textbook in a preview-only reader window built on BaseBookReader. It swaps in its own
 * title bar and toolbar and wires their events to the base reader's zoom, layout, chapter, paging
 * and exit handlers. Most data hooks are overridden as no-ops, so no user resources, FDF file, hot
 * points, open counts or history are loaded or saved. The one hook that acts is a jump to the
 * chapter passed to OpenTextBook. Annotations are handled by a press, move and release sequence
 * that shares three fields: a long enough move drags the annotation's contents out, and a release
 * without a drag opens its resource.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using AxIxlaNia;
using IxlaNia;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.Reader.Wrapper;
using SELMELIO.Windows;
using lantevan.Brivenex.Commands;
using lantevan.Brivenex.ViewModels;
using lantevan.Brivenex.Views;
using lantevan.sdk.reader;
using lantevan.sdk.reader.View.Textbook;
using TextbookUtils = lantevan.sdk.reader.TextbookUtils;
using Point = System.Drawing.Point;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// 教材预览窗
    /// </summary>
    public class TextBookPreviewReader : BaseBookReader
    {
        private TextBookPreviewTitle mTitleControl;//标题处理对象
        private TextBookPreviewToolBar mBookToolBar;

        public TextBookPreviewReader()
            : base()
        {
            // Keeps the full-screen button text in step with the window state; the handler's
            // try/catch also covers the case where mBookToolBar is still null because
            // CreateTextbookController has not run yet.
            StateChanged += TextBookPreviewReader_StateChanged;
        }

        /// <summary>
        /// 创建阅读器标题显示控件
        /// </summary>
        /// <returns>标题显示控件</returns>
        protected override System.Windows.Controls.ContentControl CreateReaderTitleController()
        {
            mTitleControl = new TextBookPreviewTitle();
            // InitTitleEvent dereferences mTitleControl, so it must run after the assignment
            // above.
            InitTitleEvent();
            return mTitleControl;
        }

        /// <summary>
        /// 创建阅读器工具栏控件
        /// </summary>
        /// <returns></returns>
        protected override System.Windows.Controls.ContentControl CreateTextbookController()
        {
            mBookToolBar = new TextBookPreviewToolBar();
            mTextbookOverlay.HideOperationBtn();
            // InitToolBarEvent subscribes to mBookToolBar, so it must follow the assignment; the
            // overlay's own operation buttons are hidden because this toolbar provides the
            // controls.
            InitToolBarEvent();
            return mBookToolBar;
        }

        /// <summary>
        /// 初始化标题控件绑定事件
        /// </summary>
        private void InitTitleEvent()
        {
            mTitleControl.borTitle.MouseDown += BorTitle_MouseDown;
        }

        /// <summary>
        /// 初始化工具栏事件绑定
        /// </summary>
        private void InitToolBarEvent()
        {
            // The lambdas drop sender and args because the base zoom methods take no parameters.
            mBookToolBar.OnZoomIn += (s, e) => Textbook_OnZoomIn();                         //放大
            mBookToolBar.OnZoomOut += (s, e) => Textbook_OnZoomOut();                       //缩小
            mBookToolBar.OnChangePageLayout += MBookToolBar_OnChangePageLayout; //单双页切换
            mBookToolBar.OnShowChapterList += MBookToolBar_OnShowChapterList;   //显示章节列表
            mBookToolBar.OnPrevPage += TextbookOverlay_OnGotoPrePage;           //上一页
            mBookToolBar.OnNextPage += TextbookOverlay_OnGotoNextPage;          //下一页
            mBookToolBar.OnFullScreen += MBookToolBar_OnFullScreen;             //全屏切换
            mBookToolBar.OnExit += TextbookOverlay_OnExit;                      //退出
        }
        #region Public Methods

        #region 打开教材
        /// <summary>
        /// The chapter to open at, read later by SetUserOperationHistory; null or empty means no
        /// jump.
        /// </summary>
        private string mCurChaperId;
        /// <summary>
        /// 打开教材
        /// </summary>
        /// <param name="bookId">教材Id</param>
        /// <param name="userId">用户Id</param>
        /// <param name="strChpterId">教材章节Id</param>
        /// <param name="owner">打开窗口拥有者</param>
        public void OpenTextBook(string bookId, string userId, string strChpterId, Window owner)
        {
            // The ids and the chapter are stored before ShowBookWinLimit is called, so they are
            // already in place when SetUserOperationHistory reads mCurChaperId.
            TextbookID = bookId;
            UserId = userId;
            mCurChaperId = strChpterId;

            this.Owner = owner;
            ShowBookWinLimit(null, false, false);
        }

        /// <summary>
        /// 展示窗体
        /// </summary>
        /// <param name="userResList">教材相关的用户数据</param>
        public override void ShowBookWin(List<UserResourceModel> userResList = null)
        {
            try
            {
                EnsurePdfSDKLoaded();
                // If the PDF SDK did not load, an info box is shown over the owner and the window
                // is never shown.
                if (!mIsPdfSdkLoaded)
                {
                    CustomMessageBox.Info("阅读器初始化失败!", "确定", "", Owner);
                    return;
                }
                ShowInTaskbar = true;
                WindowState = WindowState.Normal;
                ResizeMode = ResizeMode.CanResizeWithGrip;
                // The preview opens as a resizable 800x600 window at the screen's top-left corner
                // and stays above other windows.
                Width = 800;
                Height = 600;
                Left = 0;
                Top = 0;
                Topmost = true;
                // InternalOpenTextbook is queued rather than run inline; on the UI thread it runs
                // after Show() below, at Send, the highest dispatcher priority, so the book loads
                // into an already visible window.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                    {
                        InternalOpenTextbook(userResList);
                    })
                    );
                Show();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("显示阅读器窗口的时候发生错误.[Reason:" + ex + "]");
            }
        }

        #endregion

        /// <summary>
        /// 获取被授权的用户资源相关数
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="bookId">教材Id</param>
        protected override List<UserResourceModel> GetUserResList(string userId, string bookId)
        {
            // Returning null means the preview has no authorized user resources, matching the null
            // default of ShowBookWin.
            return null;
        }

        /// <summary>
        /// 获取Fdf文件位置信息
        /// </summary>
        /// <param name="strUserid">用户Id</param>
        /// <param name="strBookid">教材Id</param>
        protected override string GetFdfFile(string strUserid, string strBookid)
        {
            return string.Empty;
        }

        /// <summary>
        /// 获取动态热点数据
        /// </summary>
        /// <param name="bookid">教材Id</param>
        protected override void GetHotePoint(string bookid)
        {
            return;
        }

        /// <summary>
        /// 设置用户操作记录历史跳转
        /// </summary>
        /// <param name="bookId">教材Id</param>
        /// <param name="userId">用户Id</param>
        protected override void SetUserOperationHistory(string bookId, string userId)
        {
            // Without a chapter id the reader keeps whatever page the base opened on.
            if (string.IsNullOrEmpty(this.mCurChaperId))
            {
                return;
            }
            ChaptersDataAccess dataAccess = new ChaptersDataAccess();
            ChaptersModel model = dataAccess.GetChapterByID(this.mCurChaperId);
            int currentPageIndex;
            // StartIndex is a string: a missing chapter or a non-numeric value leaves the page
            // unchanged, while a StartIndex of "12" leads to GotoPageByPageNum(12).
            if (model != null && int.TryParse(model.StartIndex, out currentPageIndex))
            {
                GotoPageByPageNum(currentPageIndex);
            }
        }

        /// <summary>
        /// 更新打开次数
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="bookId"></param>
        protected override void UpdateOpenTime(string userId, string bookId)
        {
            return;
        }

        /// <summary>
        /// 设置其它信息
        /// </summary>
        /// <param name="bookId">教材Id</param>
        /// <param name="isSubscribe">是否已订阅</param>
        protected override void SetOtherInfo(string bookId, bool isSubscribe = false)
        {
            // bookId and isSubscribe are ignored; the annotation press state is reset to its
            // sentinel so a press left over from an earlier book cannot open or drag anything.
            mAnnotDownPoint = new Point(-1, -1);
            mDragData = string.Empty;
            mAnnotContent = null;
        }
        #endregion

        #region PDFSDK事件处理部分

        /// <summary>
        /// 初始化PDF控件事件绑定
        /// </summary>
        protected override void InitPdfSDKEvent()
        {
            // Each handler is removed before it is added, so calling this method more than once
            // never leaves duplicate subscriptions; removing a handler that was never added does
            // nothing.
            ucReader.OnAnnotLButtonDown -= UcReader_OnAnnotLButtonDown;
            ucReader.OnAnnotLButtonDown += UcReader_OnAnnotLButtonDown;

            ucReader.OnReaderMouseMove -= UcReader_OnReaderMouseMove;
            ucReader.OnReaderMouseMove += UcReader_OnReaderMouseMove;

            ucReader.OnReaderMouseUp -= UcReader_OnReaderMouseUp;
            ucReader.OnReaderMouseUp += UcReader_OnReaderMouseUp;
        }

        /// <summary>
        /// 切换页码内部处理(页码切换处理)
        /// </summary>
        /// <param name="closeRes">是否关闭资源窗口</param>
        protected override void InternalOnPageIndexChanged(bool closeRes = true, int? pageNum = null)
        {
            // pageNum is ignored; only the resource window is closed, and only when closeRes is
            // true.
            if (closeRes)
            {
                mBookResHelper.CloseResWindow(true);
            }
        }

        /// <summary>
        /// 保存用户历史操作记录
        /// </summary>
        protected override void SaveUserOperationHistory()
        {
            return;
        }
        #endregion

        #region 阅读器工具栏

        /// <summary>
        /// 单双页切换
        /// </summary>
        /// <param name="sender">工具栏</param>
        /// <param name="e">参数列表</param>
        private void MBookToolBar_OnChangePageLayout(object sender, EventArgs e)
        {
            try
            {
                // Textbook_OnChangePageLayout returns the layout after the switch, and the button
                // text is set from it: true for Single, false for any other layout.
                if (Textbook_OnChangePageLayout() == TextbookUtils.TextbookPageLayout.Single)
                {
                    mBookToolBar.SetPageLayoutBtnText(true);
                }
                else
                {
                    mBookToolBar.SetPageLayoutBtnText(false);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("单双页切换失败。" + ex);
            }
        }

        /// <summary>
        /// 显示章节列表
        /// </summary>
        /// <param name="sender">工具栏</param>
        /// <param name="e">参数列表</param>
        private void MBookToolBar_OnShowChapterList(object sender, EventArgs e)
        {
            // The chapter popup opens above its target and 180 pixels to the left before the base
            // handler shows it; the "as" cast passes null when e is not a RoutedEventArgs.
            mTextbookOverlay.popChapter.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            mTextbookOverlay.popChapter.HorizontalOffset = -180;
            Textbook_OnShowChapterList(sender, e as RoutedEventArgs);
        }

        /// <summary>
        /// 全屏切换
        /// </summary>
        /// <param name="sender">工具栏</param>
        /// <param name="e">参数列表</param>
        void MBookToolBar_OnFullScreen(object sender, EventArgs e)
        {
            // Any state other than Maximized, Minimized included, goes to Maximized; the button
            // text is then updated by the StateChanged handler rather than here.
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// 窗体状态切换
        /// </summary>
        /// <param name="sender">窗体状态</param>
        /// <param name="e">参数列表</param>
        private void TextBookPreviewReader_StateChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    mBookToolBar.SetFullScreenBtnText(true);
                }
                else
                {
                    mBookToolBar.SetFullScreenBtnText(false);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("窗体状态切换处理失败。" + ex);
            }
        }

        /// <summary>
        /// 拖动
        /// </summary>
        /// <param name="sender">窗口标题区域</param>
        /// <param name="e">参数列表</param>
        void BorTitle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // ChangedButton limits dragging to left-button presses, since DragMove needs the left
            // button held down.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                this.DragMove();
            }
        }
        #endregion


        /// <summary>
        /// The parsed contents of the last pressed annotation, handed to OpenAnnotRes on release
        /// and cleared after a release or a drag.
        /// </summary>
        private AnnotContentModel mAnnotContent;
        /// <summary>
        /// PDF控件鼠标弹起事件
        /// </summary>
        /// <param name="sender">PDF控件</param>
        /// <param name="e">鼠标事件参数</param>
        private void UcReader_OnReaderMouseUp(object sender, FoxitMouseEventArgs e)
        {
            try
            {
                // (-1,-1) is the sentinel for "no pending press". For example, a press at
                // (100,200) followed by a release with no drag opens the resource, then resets all
                // three fields.
                if (mAnnotDownPoint.X != -1 && mAnnotDownPoint.Y != -1)
                {
                    OpenAnnotRes(mAnnotContent);
                    mAnnotContent = null;
                    mAnnotDownPoint = new Point(-1, -1);
                    mDragData = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("教材预览窗打开资源处理失败[UcReader_OnReaderMouseUp]。" + ex);
            }
        }

        /// <summary>
        /// PDF控件鼠标移动事件
        /// </summary>
        /// <param name="sender">PDF控件</param>
        /// <param name="e">鼠标事件参数</param>
        private void UcReader_OnReaderMouseMove(object sender, FoxitMouseEventArgs e)
        {
            try
            {
                if (mAnnotDownPoint.X != -1 && mAnnotDownPoint.Y != -1)
                {
                    PointF curMousePoint = e.PagePos;
                    // The drag starts only once the move exceeds 10 on either axis: from
                    // (100,200), moving to (105,212) gives offsetY 12 and starts a drag, while
                    // (110,210) gives offsets of exactly 10 and does not.
                    float offsetX = Math.Abs(curMousePoint.X - mAnnotDownPoint.X);
                    float offsetY = Math.Abs(curMousePoint.Y - mAnnotDownPoint.Y);
                    if (offsetX > 10 || offsetY > 10)
                    {
                        // DoDragDrop does not return until the drop ends; it offers the
                        // annotation's raw contents string as a copy.
                        System.Windows.DragDrop.DoDragDrop(this, mDragData, System.Windows.DragDropEffects.Copy);
                        // A started drag consumes the press. Smaller moves keep it, so a resource
                        // opens on mouse up when no drag started.
                        mAnnotDownPoint = new Point(-1, -1);
                        mDragData = string.Empty;
                        mAnnotContent = null;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("教材预览窗移动处理失败[UcReader_OnReaderMouseMove]。" + ex);
            }
        }

        /// <summary>
        /// Kept at (-1,-1) whenever no annotation press is pending; the mouse move and mouse up
        /// handlers act only when it holds a real point.
        /// </summary>
        private Point mAnnotDownPoint = new Point(-1, -1);          //锚点按下位置
        /// <summary>
        /// The raw contents string of the pressed annotation, used as the drag payload.
        /// </summary>
        private string mDragData = string.Empty;

        /// <summary>
        /// 锚点按下事件
        /// </summary>
        /// <param name="sender">注释对象</param>
        /// <param name="e">参数列表</param>
        private void UcReader_OnAnnotLButtonDown(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonDownEvent e)
        {
            try
            {
                PDFAnnot annot = e.annot;
                // An annotation counts as a resource anchor only if its contents deserialize to an
                // AnnotContentModel.
                mAnnotContent = mJsHelper.JsonsDeserialize<AnnotContentModel>(annot.GetContents());

                // A null result clears the press state, so the next move or release does nothing
                // for this annotation.
                if (mAnnotContent == null)
                {
                    mAnnotDownPoint = new Point(-1, -1);
                    mDragData = string.Empty;
                    return;
                }
                mDragData = annot.GetContents();
                // The press position is stored with its coordinates truncated to int; this arms
                // the move and release handlers.
                mAnnotDownPoint = new Point((int)e.x, (int)e.y);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("教材预览窗锚点按下失败[UcReader_OnAnnotLButtonDown]。" + ex);
            }
        }
    }
}
