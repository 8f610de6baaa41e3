/*
 * Runs a transparent overlay window over the textbook reader. Callers pass in screen or device
 * coordinates, and the overlay converts them to place a crosshair, dock and warning rectangles,
 * page-turn buttons and, for internal use, audit panels, highlight boxes and a set-all-read box.
 * Note editing and the two note lists share noteCanvas, and each hide path keeps the canvas
 * visible while another of them is still shown. User actions leave through the public delegates,
 * whose arguments are set by the tags of the clicked controls. Closing is cancelled, so the window
 * is only ever hidden. SetVirtualBg shows a captured image of the window, and a timer clears it
 * 800 ms later.
 */
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Reader;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using lantevan.sdk.reader.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using lantevan.sdk.utility;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.View.TextbookAnswer;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// TextbookOverlay.xaml 的交互逻辑
    /// </summary>
    public partial class TextbookOverlay : WindowOverlay
    {
        /// <summary>
        /// Because it is static, one lock is shared by every overlay instance. ViewResWithState
        /// holds it while it removes and rebuilds blingUserControls.
        /// </summary>
        private static object addViewLocker = new object();
        /// <summary>
        /// Created on the first SetVirtualBg call and reused after that. Each capture stops and
        /// restarts it, so the background clears 800 ms after the latest capture.
        /// </summary>
        DispatcherTimer _dtClearVirtualBg;

        /// <summary>
        /// Receives true for the right button or a page grid tagged "1", and false for the left
        /// button or any other tag.
        /// </summary>
        public Action<bool> WhenTurnPageClickHandler;
        /// <summary>
        /// The first argument is isLeftPageClick as last set by a mouse-down on an audit grid. The
        /// second is the click mode mapped from the button tag: 0, 1 or 2.
        /// </summary>
        public Action<bool, int> AuditActionHandler;
        /// <summary>
        /// Receives true when the mouse enters titlebarArea and false when it leaves. It is only
        /// hooked up outside SDK mode.
        /// </summary>
        public Action<bool> OnMouseEnterOrLeave;

        #region For ProportionalStackPanelsMeasureOverride
        /// <summary>
        /// Read once when the instance is created, in device-independent units. ShowDrawTool clamps
        /// the tool position against these values.
        /// </summary>
        private double mScreenWidth = SystemParameters.PrimaryScreenWidth;
        private double mScreenHeight = SystemParameters.PrimaryScreenHeight;
        #endregion
        public TextbookOverlay()
        {
            // InitializeComponent must run first because every named element used below is created
            // by it. HideLine then keeps the crosshair hidden until SetDockRect or ShowLine shows
            // it.
            InitializeComponent();
            HideLine();
            // The line lengths depend on ActualWidth and ActualHeight, which are only known once
            // layout has run, so they are set in the Loaded handler.
            Loaded += TextbookOverlay_Loaded;
            // Connects the note controls. The list's add button opens the editor, and the editor's
            // save and delete results flow back into the list.
            noteListControl.OnClickAddNote = ClickAddNote;
            noteUserControl.UpdateListViewHandler = UpdateList;
            noteUserControl.OnClickDeleteNote = RemoveModel;
            noteListControl.OnClickClose = () =>
            {
                this.IsNoteListOpened = false;
            };

            // Both audit panels use one handler. ViewResWithState picks the panel model from the
            // Run's IsLeftPage flag, not from the panel that raised the call.
            leftAuditDetailUC.ClickViewResWithState = ViewResWithState;
            rightAuditDetailUC.ClickViewResWithState = ViewResWithState;
            textbookNoteListUserControl.CloseNoteListAction = HideTextBookNoteList;

            // Title bar hover is only reported when not running as the SDK.
            if (!CommonParamter.Instance.IsSdk)
            {
                this.titlebarArea.MouseEnter += this.Grid_MouseEnter;
                this.titlebarArea.MouseLeave += this.Grid_MouseLeave;
            }
        }

        /// <summary>
        /// Highlight boxes currently on root. They are kept here so the next ViewResWithState call,
        /// ClearBlingControls or a hover can take them off again.
        /// </summary>
        List<UserControls.BlingUserControl> blingUserControls = new List<UserControls.BlingUserControl>();
        /// <summary>审核详情点击审核项进行定位</summary>
        private void ViewResWithState(object obj, int state)
        {
            // Outside internal use, no highlight is drawn and the existing boxes are left alone.
            if (!CommonParamter.Instance.IsInternalUse)
            {
                return;
            }
            lock (addViewLocker)
            {
                //把上一次展示的选中光效移除
                blingUserControls.ForEach(c => { root.Children.Remove(c); });
                blingUserControls.Clear();
                // Old boxes are already removed by this point. So a non-Run sender, a Run without
                // data, or an empty list clears the highlights without drawing new ones.
                if (!(obj is Run))  
                    return;
                var run = obj as Run;
                if (run.DataContext == null)        //章节切换时展示Run内容为空
                    return;
                //获取着重标识对应的模型数据
                AuditNQResDetail model = run.DataContext as AuditNQResDetail;
                if (model == null)
                    return;
                // The Run's model only tells which page it belongs to. The lists to draw come from
                // the left or right panel's current DataContext, so that panel must hold an
                // AuditNQResDetail.
                if (model.IsLeftPage)
                {
                    model = (leftAuditDetailUC.DataContext as AuditNQResDetail);
                }
                else
                {
                    model = (rightAuditDetailUC.DataContext as AuditNQResDetail);
                }
                if (model == null)
                    return;
                //根据状态展示对应的校对显示指示框
                List<AuditRes_List> viewList = null;
                // State 0 selects unchecked items, 1 checked items and 2 not-audited items. Any
                // other value leaves viewList null, so nothing is drawn.
                switch (state)
                {
                    case 0:
                        viewList = model.ResUnChecked;
                        break;
                    case 1:
                        viewList = model.ResChecked;
                        break;
                    case 2:
                        viewList = model.ResNoAudited;
                        break;
                }
                if (viewList == null || viewList.Count == 0)
                {
                    return;
                }
                viewList.ForEach(r =>
                {
                    //把对应的坐标信息根据截图比例转换为对应的屏幕坐标信息
                    var screenModel = BaseBookReader.Instance.GetScreenPointByPdfPoint(r.position, r.page);
                    // Inside ForEach, return skips just this entry, and the remaining entries are
                    // still drawn.
                    if (screenModel == null)
                        return;
                    // Both corners are converted into root coordinates. Absolute differences give
                    // the size, while the box is anchored at the start point. For example, a start
                    // of (100,40) and an end of (250,60) give a 150×20 box at (100,40).
                    var startPoint = this.root.PointFromScreen(screenModel.Start);
                    var endPoint = this.root.PointFromScreen(screenModel.End);
                    var bling = new UserControls.BlingUserControl();
                    bling.Width = Math.Abs(startPoint.X - endPoint.X);
                    bling.Height = Math.Abs(endPoint.Y - startPoint.Y);
                    // Hovering a box removes it, through Hide7RemoveControl.
                    bling.MouseEnter += Hide7RemoveControl;
                    root.Children.Add(bling);
                    if (r.ex_linksort > 1)
                    {
                        //ex_linksort大于1的为回车连接的光效信息，肯定在z轴堆叠信息上一层
                        bling.SetValue(Panel.ZIndexProperty, r.ex_linksort);
                    }
                    blingUserControls.Add(bling);
                    bling.SetValue(Canvas.LeftProperty, startPoint.X);
                    bling.SetValue(Canvas.TopProperty, startPoint.Y);
                });
            }
        }
        /// <summary>清空审核光效展示控件</summary>
        internal void ClearBlingControls()
        {
            if (!CommonParamter.Instance.IsInternalUse)
            {
                return;
            }
            // Each box is collapsed before it is removed from root. The list is then emptied so
            // the next ViewResWithState call starts from nothing.
            if (blingUserControls.Count > 0)
            {
                blingUserControls.ForEach(c => { c.Visibility = Visibility.Collapsed; root.Children.Remove(c); });
                blingUserControls.Clear();
            }
        }

        /// <summary>隐藏光效控件并且移除（鼠标进入后）</summary>
        private void Hide7RemoveControl(object sender, MouseEventArgs e)
        {
            if (!(sender is UserControls.BlingUserControl))
                return;
            var bling = sender as UserControls.BlingUserControl;
            if (bling == null)
                return;
            // Unsubscribes before removal so the detached control keeps no reference to this
            // handler, then drops the box from the tracking list if it is still there.
            bling.MouseEnter -= Hide7RemoveControl;
            root.Children.Remove(bling);
            if (blingUserControls.Contains(bling))
            {
                blingUserControls.Remove(bling);
            }
            e.Handled = true;
        }

        void TextbookOverlay_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes the crosshair lines span the whole window. SetLinePos and SetDockRect then
            // only move them.
            horizontalLine.X2 = base.ActualWidth;
            verticalLine.Y2 = base.ActualHeight;
        }

        public void SetLinePos(double x, double y)
        {
            // The device transform maps the incoming point into the window's units. The horizontal
            // line takes the Y value and the vertical line the X value, so the lines cross at the
            // point.
            var m = VisualHelper.GetTransformFromDevice(this);
            var pos = m.Transform(new Point(x, y));
            Canvas.SetTop(horizontalLine, pos.Y);
            Canvas.SetLeft(verticalLine, pos.X);

        }

        /// <summary>
        /// Only moves and shows hotWaringRect2. Its size comes from markup.
        /// </summary>
        public void SetHotWaringTextRect(double x, double y)
        {
            var m = VisualHelper.GetTransformFromDevice(this);
            var pos = m.Transform(new Point(x, y));

            Canvas.SetTop(hotWaringRect2, pos.Y);
            Canvas.SetLeft(hotWaringRect2, pos.X);
            hotWaringRect2.Visibility = Visibility.Visible;
        }

        public void SetHotWaringRect(double x, double y, double width, double height)
        {
            var m = VisualHelper.GetTransformFromDevice(this);
            // Fixed offsets are added before the transform, so an input of (100,100) is placed at
            // the transformed (128,125). The width and height are applied without the transform.
            x = x + 28d;
            y = y + 25d;
            var pos = m.Transform(new Point(x, y));
            hotWaringRect.Width = width;
            hotWaringRect.Height = height;
            Canvas.SetTop(hotWaringRect, pos.Y);
            Canvas.SetLeft(hotWaringRect, pos.X);
            hotWaringRect.Visibility = Visibility.Visible;
        }

        public void HideWaringRect()
        {
            // Resets the size to 100×100 each time the rectangles are hidden, so SetHotWaringRect
            // must pass a size when it shows them again.
            hotWaringRect.Width = 100;
            hotWaringRect.Height = 100;
            hotWaringRect.Visibility = Visibility.Hidden;
            hotWaringRect2.Visibility = Visibility.Hidden;
        }

        public void SetDockRect(double x, double y, double width, double height)
        {
            if (maincanvas.Visibility != System.Windows.Visibility.Visible)
            {
                maincanvas.Visibility = Visibility.Visible;
            }

            var m = VisualHelper.GetTransformFromDevice(this);
            var pos = m.Transform(new Point(x, y));
            Canvas.SetTop(horizontalLine, pos.Y);
            // If the dock panel fits to the right of pos.X within the work area, the line starts
            // at pos.X. Otherwise it is pulled left so the panel ends at the work area edge. With
            // a pure 1.25 scale, a 1920 work area and a width of 400, the left edge becomes (1536
            // − 320) × 1.25 = 1520.
            if (SystemParameters.WorkArea.Width - pos.X > width)
            {
                Canvas.SetLeft(verticalLine, pos.X);
            }
            else
            {
                var tmp = m.Transform(new Point(SystemParameters.WorkArea.Width / m.M11 - width / m.M11, y));
                Canvas.SetLeft(verticalLine, tmp.X);
            }
            dockInfo.Width = width;
            // Only the height is multiplied by the vertical scale M22. The width is used as given.
            dockInfo.Height = height * m.M22;
            Canvas.SetTop(dockInfo, pos.Y);
            // Uses the same fit test as the vertical line, so the panel and the line share one
            // left edge.
            if (SystemParameters.WorkArea.Width - pos.X > width)
            {
                Canvas.SetLeft(dockInfo, pos.X);
            }
            else
            {
                var tmp = m.Transform(new Point(SystemParameters.WorkArea.Width / m.M11 - width / m.M11, y));
                Canvas.SetLeft(dockInfo, tmp.X);
            }
            dockInfo.Visibility = Visibility.Visible;
        }

        public void HideDockRect()
        {
            // Hides both the canvas and the panel. HideLine hides only maincanvas.
            maincanvas.Visibility = Visibility.Hidden;
            dockInfo.Visibility = Visibility.Hidden;
        }

        public void HideLine()
        {
            maincanvas.Visibility = Visibility.Hidden;
        }

        public void ShowLine()
        {
            if (maincanvas.Visibility != System.Windows.Visibility.Visible)
            {
                maincanvas.Visibility = Visibility.Visible;
            }
        }

        internal void ShowTopTitle()
        {
            this.mTopTitleUserControl.Visibility = Visibility.Visible;
        }

        public event EventHandler OnGotoNextPage;
        public event EventHandler OnGotoPrePage;
        public event EventHandler OnMinimize;
        public event EventHandler OnExit;

        public void RefreshWinPosition()
        {
            // Delegates to the inherited WindowOverlay positioning.
            this.RefreshPosition();
        }

        #region 目录
        public void SetTextbookController(ContentControl control)
        {
            // The caller supplies the table-of-contents control, which is shown inside the
            // controller host.
            controller.Content = control;
        }

        #endregion

        #region 画笔工具
        public void ShowDrawTool(Point point)
        {
            // Clamps the transformed point so the tool stays on the primary screen. For example,
            // on a 1080-high screen with a 300-high tool, a Y of 900 becomes 780. Before the tool
            // has been laid out, ActualWidth and ActualHeight are 0, so no clamping applies.
            var m = VisualHelper.GetTransformFromDevice(this);
            var tmp = m.Transform(point);
            if (ucDrawTool.ActualHeight + tmp.Y > mScreenHeight) tmp.Y = mScreenHeight - ucDrawTool.ActualHeight;
            if (tmp.Y < 0) tmp.Y = 0;

            if (ucDrawTool.ActualWidth + tmp.X > mScreenWidth) tmp.X = mScreenWidth - ucDrawTool.ActualWidth;
            if (tmp.X < 0) tmp.X = 0;

            Canvas.SetTop(ucDrawTool, tmp.Y);
            Canvas.SetLeft(ucDrawTool, tmp.X);
            // Replaces the tool's RenderTransform with a zero translation, so no earlier offset
            // carries over to the new position.
            TransformGroup group = new TransformGroup();
            TranslateTransform xform = new TranslateTransform(0, 0);
            group.Children.Add(xform);
            ucDrawTool.RenderTransform = group;
            this.canvasPenBrush.Visibility = Visibility.Visible;
            // Backs up, then clears, the PDF comment properties and closes the comment toolbar.
            // HideDrawTool restores the backup, so the two calls must be paired.
            BaseBookReader.Instance.BackupPdfCommentProperties();
            BaseBookReader.Instance.ClearPdfCommentProperties();
            BaseBookReader.Instance.ClosePdfCommentToolbar();
        }

        public void HideDrawTool()
        {
            this.canvasPenBrush.Visibility = Visibility.Hidden;
            BaseBookReader.Instance.RestorePdfCommentProperties();
        }
        #endregion

        public void InitTrueOrFalse(SELMELIO.Models.TopicResourceModel topicRes)
        {
            // The close callback is set before InitData, and the popup opens only when InitData
            // returns true.
            ucTrueOrFalse.ClosePopupCallBack = ClosePopTrueFalse;
            if (ucTrueOrFalse.InitData(topicRes))
            {
                popTrueFalse.IsOpen = true;
            }
        }

        private void ClosePopTrueFalse()
        {
            popTrueFalse.IsOpen = false;
        }

        /// <summary>
        /// 不能被关闭，只能隐藏
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling keeps the window alive, so callers can only hide it.
            e.Cancel = true;
        }


        public bool IsNoteListOpened { get; set; }
        /// <summary>
        /// 显示笔记列表
        /// </summary>
        public void OpenNoteList(string textBookId)
        {
            // Centres the list horizontally at half the work-area height, starting a quarter of
            // the way down. On a 1920×1040 work area, it sits at left 750, top 260, height 520.
            this.noteListControl.Width = 420;
            this.noteListControl.Height = SystemParameters.WorkArea.Height / 2;
            this.noteListControl.SetValue(Canvas.LeftProperty, (SystemParameters.WorkArea.Width - 420) / 2);
            this.noteListControl.SetValue(Canvas.TopProperty, (SystemParameters.WorkArea.Height / 4));
            this.noteListControl.Visibility = Visibility.Visible;
            this.noteCanvas.Visibility = Visibility.Visible;
            // Maps the current page to its chapter, then asks the view model for that chapter's
            // info.
            var curPageIndex = BaseBookReader.Instance.TextbookHelper.GetCurPageIndex();
            var curPageChapter = BaseBookReader.Instance.DicIndexByPageNum[curPageIndex];
            var chapterInfo = BaseBookReader.Instance.mTextBookReaderVM.GetChapterInfo(textBookId, curPageChapter);
            // On missing chapter info, the controls are already visible but IsNoteListOpened stays
            // false and the list gets no data.
            if (chapterInfo == null || string.IsNullOrEmpty(chapterInfo.Item1))
            {
                BaseBookReader.Instance.ShowToastInfo(new ToastInfo() { Content = "未获取到章节信息", IconType = ToastMessageIconType.PopDotPointed });
                return;
            }
            this.noteListControl.IniNoteData(textBookId, chapterInfo.Item1);
            IsNoteListOpened = true;
        }

        internal void CloseNoteList()
        {
            // Queued on the dispatcher so it can be called from any thread. noteCanvas is shared,
            // so it is collapsed only when the textbook note list is not showing.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.noteListControl.CloseNoteList();
                this.noteUserControl.Visibility = Visibility.Collapsed;
                IsNoteListOpened = false;
                if (this.textbookNoteListUserControl.Visibility != Visibility.Visible)
                    this.noteCanvas.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// 点击新增按钮
        /// </summary>
        /// <param name="resId"></param>
        internal void ClickAddNote(string resId)
        {
            // Stored so the call can be repeated with the same id after a pending save finishes.
            tempResId = resId;
            // If the editor is open and the user chooses to save, the note is saved. The method
            // then waits for the editor to become hidden, and NoteUserControl_IsVisibleChanged
            // reruns it with tempResId. Answering no falls through and loads the editor for the
            // new id without saving.
            if (this.noteUserControl.Visibility == Visibility.Visible && CustomMessageBox.Question("有笔记尚未保存，是否保存？", "是", "否", Window.GetWindow(this), 
                System.Windows.WindowStartupLocation.CenterOwner))
            {
                this.noteUserControl.SaveNote();
                this.noteUserControl.IsVisibleChanged += NoteUserControl_IsVisibleChanged;
                return;
            }
            // Runs at Render priority. The editor is centred horizontally and placed 10 units from
            // the top. For example, a note width of 800 on a 1920-wide work area puts it at left
            // 560.
            this.noteUserControl.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.noteCanvas.Visibility = Visibility.Visible;
                this.noteUserControl.Width = CommonParamter.Instance.NoteWidth;
                this.noteUserControl.Height = CommonParamter.Instance.NoteHeight;
                double left = (SystemParameters.WorkArea.Width - CommonParamter.Instance.NoteWidth) / 2;
                this.noteUserControl.SetValue(Canvas.LeftProperty, left);
                this.noteUserControl.SetValue(Canvas.TopProperty, 10D);
                this.noteUserControl.Visibility = Visibility.Visible;
                noteUserControl.ShowNote(BaseBookReader.Instance.TextbookHelper.GetCurPageIndex(), resId);
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        private string tempResId = string.Empty;
        /// <summary>
        /// 笔记弹窗关闭时添加笔记
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoteUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reacts only when the editor becomes hidden. It unsubscribes first so each pending
            // save triggers exactly one retry.
            if (!(bool)e.NewValue)
            {
                this.noteUserControl.IsVisibleChanged -= this.NoteUserControl_IsVisibleChanged;
                this.ClickAddNote(this.tempResId);
            }
        }
        /// <summary>
        /// Passes the editor's save result to the list so it can refresh.
        /// </summary>
        private void UpdateList(bool isSaveSuccess)
        {
            this.noteListControl.RefreshNoteData(isSaveSuccess);
        }

        /// <summary>
        /// Removes the deleted note from the list by its resource id.
        /// </summary>
        private void RemoveModel(string resid)
        {
            this.noteListControl.RemoveModelById(resid);
        }

        #region 新图片展示功能
        public void ShowImage(Point point)
        {
            // Shows canvasImage.
            this.canvasImage.Visibility = System.Windows.Visibility.Visible;
        }

        public void HideImage()
        {
        }

        public void SetImageSource(string image)
        {
        }
        #endregion

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Reports title bar entry to the owner.
            OnMouseEnterOrLeave?.Invoke(true);
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            OnMouseEnterOrLeave?.Invoke(false);
        }

        #region 两边的控制控件
        /// <summary>
        /// 成绩按钮展示
        /// </summary>
        /// <param name="leftTopPoint">当前页的左上角坐标</param>
        /// <param name="leftBottomPoint">当前页的左下角坐标</param>
        /// <param name="rightTopPoint">右侧翻页(当前页加上一页的右上角坐标)</param>
        /// <param name="rightBottomPoint">右侧翻页(当前页加上一页的右下角坐标)</param>
        /// <param name="scale">截图比例</param>
        /// <param name="isDoubleSheet">是否是正确的双页数据（只有最后一页为单页时是false）</param>
        public void ResetPageControl(Point leftTopPoint, Point leftBottomPoint,
            Point rightTopPoint, Point rightBottomPoint, double scale, bool isDoubleSheet = true)
        {
            /*  控件校完成绩按钮当前展示是按照控制坐标来的，本身输出也是绝对坐标，只需要截图返回的绝对坐标（左右上左下）
             *  将绝对坐标转为相对于当前窗体的相对坐标（maincanvas画布相对于WPF窗体）
             *  按照pdf页面数据中属性size_w\size_h获取总页面大小 ->获取pdf页面当前的展示比例 ->与截图比例进行相除获取到用于计算的页面比例
             */
            leftTopPoint = this.root.PointFromScreen(leftTopPoint);
            leftBottomPoint = this.root.PointFromScreen(leftBottomPoint);
            rightTopPoint = this.root.PointFromScreen(rightTopPoint);
            rightBottomPoint = this.root.PointFromScreen(rightBottomPoint);
            //左右侧按钮位置
            double leftPos = (rightTopPoint.Y + Math.Abs(leftBottomPoint.Y - leftTopPoint.Y) / 2.0);
            // Each button is centred on its page edge, with the left button nudged 9 units outward
            // and the right button 16 units outward.
            this.btnLeftPage.SetValue(Canvas.LeftProperty, leftTopPoint.X - (this.btnLeftPage.ActualWidth / 2) - 9);
            this.btnLeftPage.SetValue(Canvas.TopProperty, leftPos);
            this.btnRightPage.SetValue(Canvas.LeftProperty, rightTopPoint.X - (this.btnRightPage.ActualWidth / 2) + 16);
            this.btnRightPage.SetValue(Canvas.TopProperty, leftPos);
            // Audit controls are sized and placed only for internal use. Sizes scale with the
            // capture ratio, so 340×40 becomes 170×20 at a scale of 0.5.
            if (CommonParamter.Instance.IsInternalUse)
            {
                //左边栏上移
                this.leftAuditDetail.Width = 340 * scale;
                this.leftAuditDetail.Height = 40 * scale;
                this.leftAuditDetail.SetValue(Canvas.LeftProperty, leftTopPoint.X - 3);
                this.leftAuditDetail.SetValue(Canvas.TopProperty, leftTopPoint.Y + 0);
                //左边审核坐标
                this.leftPageAuditControl.Width = 110 * scale;
                this.leftPageAuditControl.Height = 40 * scale;
                this.leftPageAuditControl.SetValue(Canvas.LeftProperty, leftBottomPoint.X - 3);
                this.leftPageAuditControl.SetValue(Canvas.TopProperty, leftBottomPoint.Y - 35);
                //中间分割线坐标
                var _middle = Math.Abs(rightBottomPoint.X - leftBottomPoint.X) / 2;
                //中间设置已阅坐标
                this.setAllAuditedViewBox.Width = 200 * scale;
                this.setAllAuditedViewBox.Height = 40 * scale;
                if (isDoubleSheet)
                {
                    //右边偏上坐标
                    this.rightAuditDetail.Width = 340 * scale;
                    this.rightAuditDetail.Height = 40 * scale;
                    this.rightAuditDetail.SetValue(Canvas.LeftProperty, rightTopPoint.X - this.rightAuditDetail.Width + 10);
                    this.rightAuditDetail.SetValue(Canvas.TopProperty, leftTopPoint.Y + 0);
                    //右边坐标系
                    this.rightPageAuditControl.Width = 110 * scale;
                    this.rightPageAuditControl.Height = 40 * scale;
                    this.rightPageAuditControl.SetValue(Canvas.LeftProperty, rightTopPoint.X - this.rightPageAuditControl.Width + 10);
                    this.rightPageAuditControl.SetValue(Canvas.TopProperty, rightBottomPoint.Y - 35);

                    // Centres the set-all box over the right page. For example, with left 100,
                    // right 1300 and a width of 200, the half span is 600 and the box lands at 100
                    // + 600 + 200 = 900.
                    leftPos = leftBottomPoint.X + _middle + ((_middle - this.setAllAuditedViewBox.Width) / 2);
                    this.setAllAuditedViewBox.SetValue(Canvas.LeftProperty, leftPos);
                }
                else
                {
                    // With a single sheet, the full span is used. The same numbers give 100 +
                    // (1200 − 200) / 2 = 600, which is centred across the whole span.
                    _middle = _middle * 2;
                    leftPos = leftBottomPoint.X + (_middle - this.setAllAuditedViewBox.Width) / 2;
                    this.setAllAuditedViewBox.SetValue(Canvas.LeftProperty, leftPos);
                }
                // The box is then centred vertically within the left page's height.
                _middle = Math.Abs(leftTopPoint.Y - leftBottomPoint.Y);
                leftPos = leftTopPoint.Y + ((_middle - this.setAllAuditedViewBox.Height) / 2);
                this.setAllAuditedViewBox.SetValue(Canvas.TopProperty, leftPos);

            }
        }

        internal void SetPageButtonVisible(bool isVisible)
        {
            if (isVisible)
            {
                btnLeftPage.Visibility = btnRightPage.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hidden keeps the buttons' layout space, unlike Collapsed.
                btnLeftPage.Visibility = btnRightPage.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private bool isEnter;
        /// <summary>
        /// A Grid tagged "1" turns forward (true), any other tag turns backward, and a Grid with no
        /// tag is ignored.
        /// </summary>
        private void leftPageControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Controls.Grid)
            {
                Grid senderControl = sender as System.Windows.Controls.Grid;
                if (senderControl.Tag == null)
                    return;
                this.WhenTurnPageClickHandler?.Invoke(senderControl.Tag.ToString() == "1");
            }
        }

        /// <summary>
        /// Hover swaps the background to the chapterHoverBg resource, and leaving restores
        /// chapterBg.
        /// </summary>
        private void leftPageControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is System.Windows.Controls.Grid)
            {
                (sender as System.Windows.Controls.Grid).Background = base.Resources["chapterHoverBg"] as SolidColorBrush;
                isEnter = true;
            }
        }

        private void leftPageControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is System.Windows.Controls.Grid)
            {
                (sender as System.Windows.Controls.Grid).Background = base.Resources["chapterBg"] as SolidColorBrush;
                isEnter = false;
            }
        }

        private void btnLeftPage_Click(object sender, RoutedEventArgs e)
        {
            WhenTurnPageClickHandler?.Invoke(false);
        }

        private void btnRightPage_Click(object sender, RoutedEventArgs e)
        {
            WhenTurnPageClickHandler?.Invoke(true);
        }

        /// <summary>
        /// Set by a mouse-down on an audit grid and read by Button_Click, so the grid must be
        /// pressed before its buttons report an action.
        /// </summary>
        bool isLeftPageClick = false;
        /// <summary>
        /// 点击校对按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void leftPageTopAuditControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var control = sender as System.Windows.Controls.Grid;
            if (control == null || control.Tag == null)
                return;
            // Tag "0" marks the left page, and any other tag marks the right page.
            isLeftPageClick = (control.Tag.ToString() == "0") ? true : false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null || btn.Tag == null)
                return;
            var state = btn.Tag.ToString();
            int clickMode = 0;//0：未做操作，1：已查阅，2：未查阅
            // Tag "1" maps to 1 (read), "0" to 2 (unread), and anything else to 0.
            if (state == "1")
            {
                clickMode = 1;
            }
            else if (state == "0")
            {
                clickMode = 2;
            }
            else
            {
                clickMode = 0;
            }
            AuditActionHandler?.Invoke(this.isLeftPageClick, clickMode);
        }

        private void rightPageAuditControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var control = sender as System.Windows.Controls.Grid;
            if (control == null || control.Tag == null)
                return;
            // Anchors the operation popup to the grid that was released, then opens it.
            operatePop.PlacementTarget = control;
            operatePop.IsOpen = true;
        }

        private void middlePageControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Leaves the event unhandled so it keeps routing to the reader underneath.
            e.Handled = false;

        }

        private void middlePageControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = false;

        }

        /// <summary>
        /// 显示或者隐藏阅读器所有控制控件
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowOrHideReaderControl(bool isShow = true)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));
        }

        #region 全部审核已阅
        public Action SetAllPageAuditedHandler;
        /// <summary>全部已阅界面点击事件</summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Forwards the set-all-read click to the owner.
            SetAllPageAuditedHandler?.Invoke();
        }
        #endregion

        #region 用户反馈
        private void btnFeedback_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal dialog owned by this overlay, which blocks until the dialog is closed.
            UserFeedbackWindow win = new UserFeedbackWindow();
            win.Owner = this;
            win.ShowDialog();
        }
        #endregion

        #endregion

        #region 虚拟背景
        internal void SetVirtualBg()
        {
            // These stay null until created, so the finally block deletes only files this call
            // made.
            string tempFile = null;
            string tempBgFile = null;
            try
            {
                if (_dtClearVirtualBg == null)
                {
                    _dtClearVirtualBg = new DispatcherTimer(DispatcherPriority.Normal);
                    _dtClearVirtualBg.Interval = TimeSpan.FromMilliseconds(800);
                    _dtClearVirtualBg.Tick += _dtClearVirtualBg_Tick;
                }
                // Stopping first means a clear from an earlier capture cannot fire while the new
                // image is being set.
                _dtClearVirtualBg.Stop();

                // The capture is saved to a temporary PNG and then decoded with OnLoad caching.
                // That caching reads the whole file during EndInit, so the finally block can
                // delete the file right afterwards.
                tempFile = System.IO.Path.GetTempFileName();
                // GetTempFileName creates an empty file. The PNG is written beside it with ".png"
                // appended, and the finally block deletes both files.
                tempBgFile = tempFile + ".png";
                using (var bitmap = ScreenCaptureHelper.CaptureWindow(new System.Windows.Interop.WindowInteropHelper(this).Handle, false))
                {
                    // A null capture writes no PNG. Loading then throws, the error is logged, the
                    // old source stays, and the timer is not restarted.
                    if (bitmap != null)
                        bitmap.Save(tempBgFile);
                }
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                // Decodes at 1920 pixels wide. With no height given, the aspect ratio is kept.
                image.DecodePixelWidth = 1920;
                image.UriSource = new Uri(tempBgFile);
                image.EndInit();
                // Freezing makes the image read-only and usable from other threads.
                image.Freeze();

                virtualBg.Source = image;
                _dtClearVirtualBg.Start();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            finally
            {
                try
                {
                    if (tempFile != null && File.Exists(tempFile))
                        File.Delete(tempFile);
                    if (tempBgFile != null && File.Exists(tempBgFile))
                        File.Delete(tempBgFile);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
            }
        }

        private void _dtClearVirtualBg_Tick(object sender, EventArgs e)
        {
            // Stopping in the tick makes the timer fire once per capture.
            _dtClearVirtualBg.Stop();
            ClearVirtualBg();
        }

        internal void ClearVirtualBg()
        {
            // When called off the UI thread, the call is re-run synchronously on the dispatcher,
            // because virtualBg must be touched on that thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(ClearVirtualBg));
                return;
            }
            try
            {
                virtualBg.Source = null;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        internal void ShowTextbookNoteList(string textBookId)
        {
            // An empty id is ignored. Otherwise the list is centred like the note list, at half
            // the work-area height from a quarter down.
            if (string.IsNullOrEmpty(textBookId))
            {
                return;
            }
            this.noteUserControl.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (textbookNoteListUserControl == null)
                {
                    return;
                }
                this.textbookNoteListUserControl.Width = 420;
                this.textbookNoteListUserControl.Height = SystemParameters.WorkArea.Height / 2;
                this.textbookNoteListUserControl.SetValue(Canvas.LeftProperty, (SystemParameters.WorkArea.Width - 420) / 2);
                this.textbookNoteListUserControl.SetValue(Canvas.TopProperty, (SystemParameters.WorkArea.Height / 4));
                this.textbookNoteListUserControl.Visibility = Visibility.Visible;
                this.noteCanvas.Visibility = Visibility.Visible;

                this.textbookNoteListUserControl.Visibility = Visibility.Visible;
                textbookNoteListUserControl.ShowNoteList(textBookId);
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        private void HideTextBookNoteList()
        {
            if (textbookNoteListUserControl == null)
            {
                return;
            }
            // Collapses the list, but keeps the shared noteCanvas while the note list or the
            // editor is still visible.
            this.noteUserControl.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.textbookNoteListUserControl.Visibility = Visibility.Collapsed;
                if (this.noteListControl.Visibility == Visibility.Visible || this.noteUserControl.Visibility == Visibility.Visible)
                    return;
                this.noteCanvas.Visibility = Visibility.Collapsed;
            }), System.Windows.Threading.DispatcherPriority.Render);
        }
        #endregion
    }
}
