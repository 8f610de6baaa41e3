/*
 * A WPF toolbar control for a document player that lays out its buttons per document kind, keeps a
 * page picker in step with the player, and passes button clicks up to the host. The host sets
 * handler properties directly or through RegistEvent. The click handlers call them with a null
 * sender and null arguments. Paging starts with InitPageComboxData, which creates the view model
 * and fills the page list; until then SetCurPage does nothing and GetPageCount returns 0.
 * SetDocViewer must come before InitToolBar, which picks one of the Init…ToolBar layouts. Pressing
 * and dragging the toggle button moves gridToolBar by rewriting its margin, and RedoData is the
 * record type for eraser undo entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Runtime.CompilerServices;
using System.Windows.Ink;
using System.IO;
using SELMELIO.Models;
using SELMELIO.Player.ViewModel;
using SELMELIO.Players.Extensions;

namespace SELMELIO.Player.Players.UserControls
{
    /// <summary>
    /// PlayerToolBarControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlayerToolBarControl : UserControl
    {
        #region Property
        /// <summary>
        /// Stays null until InitPageComboxData creates it and makes it the DataContext, so every
        /// page method checks it first.
        /// </summary>
        PlayerToolBarViewModel mPlayerToolBarVM;
        /// <summary>
        /// Set by the preview button-down handler, read by the move handler and cleared by the
        /// button-up handler; moves only change the margin while it is true.
        /// </summary>
        bool _isMouseDown = false;              //IconVerticalText移动相关  鼠标是否按下 
        Point _mouseDownPosition;               //IconVerticalText移动相关  鼠标按下位置
        Thickness _mouseDownMargin;             //IconVerticalText移动相关  鼠标按下时的margin
        /// <summary>
        /// May be null; ClearPlugin empties it through a null-conditional call and so accepts that.
        /// </summary>
        List<RedoData> lstRedoData = null;      //橡皮擦撤销数据
        bool mIsMouseDownErase = false;         //橡皮擦的时候鼠标是否按下
        string mEraseGroup = "";                //一次鼠标按下的分组，撤销数据时，保存到同一组


        // 将资源锁定在加载资源的时候，避免崩溃
        private static readonly object _locker = new object();

        /// <summary>
        /// Raised by btnPrevPage_Click with null sender and arguments, so handlers must not depend
        /// on either.
        /// </summary>
        public EventHandler PrevPageClick { get; set; }

        /// <summary>
        /// Receives the 1-based PageNum of the newly selected page, not a combo box index.
        /// </summary>
        public Action<int> PageSelectionChanged { get; set; }

        public EventHandler NextPageClick { get; set; }

        public EventHandler CataLogClick { get ; set; }

        public EventHandler PPtClick { get; set; }

        public EventHandler RestoreClick { get; set; }

        /// <summary>
        /// 缩小点击事件
        /// </summary>
        public EventHandler ZoomoutClick { get; set; }

        /// <summary>
        /// 放大事件
        /// </summary>
        public EventHandler ZoominClick { get; set; }

        public EventHandler SaveClick { get; set; }

        public EventHandler MinimizedClick { get; set; }

        public EventHandler KeybordClick { get; set; }

        public EventHandler CloseClick { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        public PlayerToolBarControl()
        {
            // Creates the named elements (btnMore, btnClose, ComboxPage, gridToolBar, pop and
            // others) that every method below uses, so no method may run before it.
            InitializeComponent();
        } 
        #endregion

        #region Method
        /// <summary>
        /// 初始化PPT的ToolBar
        /// </summary>
        /// <param name="showSrcPPT"></param>
        /// <param name="showClose"></param>
        /// <param name="showMinimize"></param>
        public void InitPPtToolBar(bool showSrcPPT, bool showClose, bool showMinimize)
        {
            // showSrcPPT is not read here; PPT, Word, PDF and class-activity layouts all hide the
            // More button and set close and minimize from the flags.
            btnMore.Visibility = Visibility.Collapsed;

            btnClose.Visibility = showClose ? Visibility.Visible : Visibility.Collapsed;
            btnMinimized.Visibility = showMinimize ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 初始Word工具栏
        /// </summary>
        /// <param name="showClose"></param>
        /// <param name="showMinimize"></param>
        public void InitWordToolBar(bool showClose, bool showMinimize)
        {
            btnMore.Visibility = Visibility.Collapsed;
            btnClose.Visibility = showClose ? Visibility.Visible : Visibility.Collapsed;
            btnMinimized.Visibility = showMinimize ? Visibility.Visible : Visibility.Collapsed;
        }   
        
        /// <summary>
        /// 初始Excel工具栏
        /// </summary>
        /// <param name="showClose"></param>
        /// <param name="showMinimize"></param>
        public void InitExcelToolBar(bool showClose, bool showMinimize)
        {
            btnMore.Visibility = Visibility.Collapsed;
            btnClose.Visibility = showClose ? Visibility.Visible : Visibility.Collapsed;
            btnMinimized.Visibility = showMinimize ? Visibility.Visible : Visibility.Collapsed;

            // Only the Excel layout also collapses gridToolBar, the same grid the drag handlers
            // move.
            gridToolBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 初始Pdf工具栏
        /// </summary>
        /// <param name="showClose"></param>
        /// <param name="showMinimize"></param>
        public void InitPdfToolBar(bool showClose, bool showMinimize)
        {
            btnMore.Visibility = Visibility.Collapsed;
            btnClose.Visibility = showClose ? Visibility.Visible : Visibility.Collapsed;
            btnMinimized.Visibility = showMinimize ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 初始PdfFoxit工具栏
        /// </summary>
        /// <param name="showClose"></param>
        /// <param name="showMinimize"></param>
        public void InitPdfFoxitToolBar(bool showClose, bool showMinimize)
        {
            // Unlike most other layouts, btnMore keeps whatever visibility it already had.
            btnClose.Visibility = showClose ? Visibility.Visible : Visibility.Collapsed;
            btnMinimized.Visibility = showMinimize ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 初始课堂活动工具栏
        /// </summary>
        /// <param name="showClose"></param>
        /// <param name="showMinimize"></param>
        public void InitClassActivityToolBar(bool showSaveBtn, bool showClose, bool showMinimize)
        {
            btnMore.Visibility = Visibility.Collapsed;
            btnClose.Visibility = showClose ? Visibility.Visible : Visibility.Collapsed;
            btnMinimized.Visibility = showMinimize ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 初始H5工具栏
        /// </summary>
        /// <param name="showClose"></param>
        /// <param name="showMinimize"></param>
        public void InitNormalH5ToolBar(bool showClose, bool showMinimize)
        {
            // Changes close and minimize only; ToolBarShow relies on this narrow effect.
            btnClose.Visibility = showClose ? Visibility.Visible : Visibility.Collapsed;
            btnMinimized.Visibility = showMinimize ? Visibility.Visible : Visibility.Collapsed;
        }

   
        /// <summary>
        /// 初始Page Combox数据
        /// </summary>
        /// <param name="allPageNum">总页数</param>
        public void InitPageComboxData(int allPageNum)
        {
            // The view model is created once and reused on later calls, so the DataContext is set
            // only the first time.
            if (mPlayerToolBarVM == null)
            {
                mPlayerToolBarVM = new PlayerToolBarViewModel();
                DataContext = mPlayerToolBarVM;
            }

            // Clearing first lets repeated calls replace the list rather than append to it. For
            // allPageNum 3 the entries are PageNum 1, 2, 3 named "1/3页", "2/3页", "3/3页"; zero or a
            // negative count leaves the list empty.
            mPlayerToolBarVM.LstPageInfo.Clear();
            for (int i = 0; i < allPageNum; i++)
            {
                mPlayerToolBarVM.LstPageInfo.Add(new PageInfoModel() { PageNum = i + 1, PageName = (i + 1) + "/" + allPageNum + "页" });
            }
        }

        /// <summary>
        /// 设置当前页数
        /// </summary>
        public void SetCurPage(int page)
        {
            // Returns without effect before InitPageComboxData has run.
            if (mPlayerToolBarVM == null)
                return;
            if (mPlayerToolBarVM.LstPageInfo == null)
                return;
            // Matches on the 1-based PageNum; a page outside 1..count finds nothing and leaves the
            // current selection as it was.
            var pageInfo = mPlayerToolBarVM.LstPageInfo.Where(a => a.PageNum == page).FirstOrDefault();
            if (pageInfo != null)
            {
                // In WPF, setting SelectedItem from code raises SelectionChanged. If ComboxPage is
                // wired to ComboxPage_SelectionChanged, this also invokes PageSelectionChanged
                // with the same page.
                ComboxPage.SelectedItem = pageInfo;
            }
        }

        /// <summary>
        /// 获取总页数
        /// </summary>
        public int GetPageCount()
        {
            // Equals the allPageNum of the last InitPageComboxData call, or 0 before the first
            // one.
            if (mPlayerToolBarVM == null)
                return 0;
            if (mPlayerToolBarVM.LstPageInfo == null)
                return 0;
            return mPlayerToolBarVM.LstPageInfo.Count;
        }

        /// <summary>
        /// 获取当前页数
        /// </summary>
        /// <returns></returns>
        public int GetCurPageNum()
        {
            // 0 stands for no selection, because real page numbers start at 1.
            if (ComboxPage.SelectedItem == null)
                return 0;
            return (ComboxPage.SelectedItem as PageInfoModel).PageNum;
        }
       
        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrevPage_Click(object sender, RoutedEventArgs e)
        {
            // The guard keeps a disabled button from reaching the host, even if the click arrives
            // some other way.
            if (btnPrevPage.IsEnabled == false)
                return;
            if (this.PrevPageClick != null)
                this.PrevPageClick(null, null);
        }

        /// <summary>
        /// 当前页 改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboxPage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is only removed, for example when
            // InitPageComboxData clears the list, so the host hears nothing then.
            if (e.AddedItems.Count == 0)
                return;
            // Converts the selected entry back into its page number before passing it on.
            int select = (e.AddedItems[0] as PageInfoModel).PageNum;
            if (this.PageSelectionChanged != null)
                this.PageSelectionChanged.Invoke(select);
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            if (btnNextPage.IsEnabled == false)
                return;
            if (this.NextPageClick != null)
                this.NextPageClick(null, null);
        }

        /// <summary>
        /// Empty handler; left-button presses on this grid have no effect here.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// 源PPT
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPPt_Click(object sender, RoutedEventArgs e)
        {
            if (btnPPt.IsEnabled == false)
                return;
            if (this.PPtClick != null)
                this.PPtClick(null, null);
        }

     /// <summary>
        /// 重置窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (btnRestore.IsEnabled == false)
                return;
            if (this.RestoreClick != null)
                this.RestoreClick(null, null);
        }

        /// <summary>
        /// 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomout_Click(object sender, RoutedEventArgs e)
        {
            if (btnZoomout.IsEnabled == false)
                return;
            if (this.ZoomoutClick != null)
                this.ZoomoutClick(null, null);
            
        }

        /// <summary>
        /// 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomin_Click(object sender, RoutedEventArgs e)
        {
            if (btnZoomin.IsEnabled == false)
                return;
            if (this.ZoominClick != null)
                this.ZoominClick(null, null);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (btnSave.IsEnabled == false)
                return;
            if (this.SaveClick != null)
                this.SaveClick(null, null);
        }

        /// <summary>
        /// 虚拟键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnKeybord_Click(object sender, RoutedEventArgs e)
        {
            if (btnKeybord.IsEnabled == false)
                return;
            if (this.KeybordClick != null) 
                this.KeybordClick(null, null);
        }

        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMinimized_Click(object sender, RoutedEventArgs e)
        {
            if(btnMinimized.IsEnabled == false)
                return;
            if (this.MinimizedClick != null)
                this.MinimizedClick(null, null);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (btnClose.IsEnabled == false)
                return;
            if (this.CloseClick != null)
                this.CloseClick(null, null);
        }

        /// <summary>
        /// 点击 更多 按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMore_Click(object sender, RoutedEventArgs e)
        {
            // Anchors the popup to the button that was clicked and opens it; nothing here closes
            // it.
            pop.PlacementTarget = sender as UIElement;
            pop.IsOpen = true;
        }

        /// <summary>
        /// IconVerticalTextToggleButton按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IconVerticalTextToggleButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //开始鼠标按下
            _isMouseDown = true;//设置鼠标状态为按下
            // The start point is taken relative to this control and the start margin is saved, so
            // each move works out the new margin from the drag's starting state rather than from
            // the previous move.
            _mouseDownPosition = Mouse.GetPosition(this);//记录按下位置
            _mouseDownMargin = gridToolBar.Margin;//记录当前边距
            ((UIElement)sender).CaptureMouse();//锁定鼠标
            // Marking the preview event handled stops the press from reaching the toggle button's
            // own handling.
            e.Handled = true;//屏蔽默认事件
        }

        /// <summary>
        /// IconVerticalTextToggleButton移动，移动整体容器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IconVerticalTextToggleButton_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            //如果鼠标按下则移动控件
            if (_isMouseDown)
            {
                // The point is measured relative to this control, like the start point, so the two
                // can be compared.
                Point curPoint = e.GetPosition(this);
                // The Relative extension combines the saved margin with the current and start
                // points. RoundMarginDouble then turns the result into the Thickness applied to
                // gridToolBar.
                Point temp = _mouseDownMargin.Relative(curPoint, _mouseDownPosition);
                Thickness t = gridToolBar.RoundMarginDouble(temp);
                gridToolBar.Margin = t;
                e.Handled = true;//屏蔽默认事件
            }
        }

        /// <summary>
        /// IconVerticalTextToggleButton抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IconVerticalTextToggleButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isMouseDown)//只有按下的时候进行
            {
                // The flag is cleared before capture is released, so any later move event no
                // longer shifts the grid.
                _isMouseDown = false;//结束流程
                // Mouse.Capture(null) releases capture from whichever element holds it.
                Mouse.Capture(null);//解除鼠标绑定
                e.Handled = true;//屏蔽默认事件
            }
        }

        /// <summary>
        /// Empty handlers; a button release on either side grid does nothing.
        /// </summary>
        private void gridLeft_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void gridRight_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region 播放器调用
        /// <summary>
        /// Keeps the enum's default value until SetDocViewer runs, and InitToolBar switches on it.
        /// </summary>
        private ToolBarType mToolBarType;
        private PlayerBaseControl mDocViewer;
        /// <summary>
        /// Built lazily by the BtnSave, BtnZoomin and BtnZoomout properties.
        /// </summary>
        private ToolBarButton mBtnSave;
        private ToolBarButton mBtnZoomin;
        private ToolBarButton mBtnZoomout;

        /// <summary>
        /// 当前播放的资源
        /// </summary>
        public UserResourceModel mResource = new UserResourceModel();

        /// <summary>
        /// 网页后退时返回的地址
        /// </summary>
        public string BackUrl { get; set; }

        /// <summary>
        /// 加载等待控件
        /// </summary>
        public FrameworkElement LoadingControl
        {
            // Exposes the ucWaiing element so the host can show or hide it.
            get { return ucWaiing; }
        }

        public ToolBarButton BtnSave
        {
            // Wraps btnSave and btnSave1 as one ToolBarButton; it is created on first access and
            // then cached, so every caller gets the same wrapper.
            get { return mBtnSave ?? (mBtnSave = new ToolBarButton(btnSave, btnSave1)); }
        }

        public ToolBarButton BtnZoomin
        {
            // Same lazy pairing for btnZoomin with btnZoomin1.
            get { return mBtnZoomin ?? (mBtnZoomin = new ToolBarButton(btnZoomin, btnZoomin1)); }
        }

        public ToolBarButton BtnZoomout
        {
            // Same lazy pairing for btnZoomout with btnZoomout1.
            get { return mBtnZoomout ?? (mBtnZoomout = new ToolBarButton(btnZoomout, btnZoomout1)); }
        }

        public Visibility MinimizedVisibility
        {
            // Reads and writes only btnMinimized.
            get { return btnMinimized.Visibility; }
            set { btnMinimized.Visibility = value; }
        }

        public Visibility CloseVisibility
        {
            get { return btnClose.Visibility; }
            // Sets btnClose and btnClose1 together and reads back btnClose.
            set { btnClose.Visibility = btnClose1.Visibility = value; }
        }

        /// <summary>
        /// The player this toolbar serves and the kind of document it shows.
        /// </summary>
        public void SetDocViewer(PlayerBaseControl docViewer, ToolBarType toolBarType)
        {
            // InitToolBar reads both values, so this call must come first.
            mDocViewer = docViewer;
            mToolBarType = toolBarType;
        }

        /// <summary>
        /// Lays the toolbar out for its document kind, with the viewer's close and minimize flags.
        /// </summary>
        public void InitToolBar()
        {
            // With no viewer set, close and minimize are both shown; otherwise the viewer's own
            // flags decide.
            bool showClose = mDocViewer == null || mDocViewer.mShowClose;
            bool showMinimize = mDocViewer == null || mDocViewer.mShowMinimize;
            // A type without a case here leaves the toolbar unchanged.
            switch (mToolBarType)
            {
                // PPT is the only layout called with true for showing the source PPT.
                case ToolBarType.PPTView: InitPPtToolBar(true, showClose, showMinimize); break;
                case ToolBarType.WordView: InitWordToolBar(showClose, showMinimize); break;
                case ToolBarType.ExcelView: InitExcelToolBar(showClose, showMinimize); break;
                case ToolBarType.PdfView: InitPdfToolBar(showClose, showMinimize); break;
                case ToolBarType.PdfFoxitView: InitPdfFoxitToolBar(showClose, showMinimize); break;
                // Class activity is set up with its save flag false.
                case ToolBarType.ClassActivityView: InitClassActivityToolBar(false, showClose, showMinimize); break;
                case ToolBarType.NormalH5View: InitNormalH5ToolBar(showClose, showMinimize); break;
            }
        }

        /// <summary>
        /// The source-PPT, previous, next and catalogue handlers of a document player.
        /// </summary>
        public void RegistEvent(EventHandler pptClick, EventHandler prevPageClick, EventHandler nextPageClick, EventHandler cataLogClick)
        {
            // Replaces all four handlers at once; passing null turns off the matching action,
            // since the click handlers check for null.
            PPtClick = pptClick;
            PrevPageClick = prevPageClick;
            NextPageClick = nextPageClick;
            CataLogClick = cataLogClick;
        }

        /// <summary>
        /// A toolbar with only the close and minimize buttons (H5 and PDF pages): shown when either is.
        /// </summary>
        public void ToolBarShow(bool showClose, bool showMinimize)
        {
            InitNormalH5ToolBar(showClose, showMinimize);
            // Hidden, unlike Collapsed, keeps the toolbar's layout space. For example, (false,
            // false) hides it while (true, false) shows it with only close.
            Visibility = showClose || showMinimize ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Leaves the page pickers and page buttons out: a web page has no pages.
        /// </summary>
        public void InitIcon()
        {
            // Both page pickers go first, then each pair of previous and next buttons.
            SetPageCountVisibility(Visibility.Collapsed);
            btnPrevPage.Visibility = btnPrevPage1.Visibility = Visibility.Collapsed;
            btnNextPage.Visibility = btnNextPage1.Visibility = Visibility.Collapsed;
        }

        public void Init(bool showClose, bool showMinimize)
        {
            // Uses the Excel layout, which also collapses gridToolBar.
            InitExcelToolBar(showClose, showMinimize);
        }

        public void Init(bool showSave, bool showClose, bool showMinimize)
        {
            InitClassActivityToolBar(showSave, showClose, showMinimize);
            // The class-activity layout does not read its save flag, so save visibility is set
            // here on both buttons through the BtnSave wrapper.
            BtnSave.Visibility = showSave ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetPageCountVisibility(Visibility visibility)
        {
            // The two page combo boxes always share one visibility.
            ComboxPage.Visibility = ComboxPage1.Visibility = visibility;
        }

        /// <summary>
        /// 清理工具条上插件: drops the eraser's undo data of the page that was shown.
        /// </summary>
        public void ClearPlugin()
        {
            // Does nothing when the list was never created.
            lstRedoData?.Clear();
        }

        /// <summary>
        /// 设置资源访问信息: the converted documents' folder, where the conversion leaves its output.
        /// </summary>
        public void YZSetProjAccessInfo()
        {
            // CreateDirectory returns without error when the folder exists and creates any missing
            // parent folders.
            Directory.CreateDirectory(Path.Combine(SELMELIO.OSPlatform.SystemPath.UserDataDirecotry, "P"));
        }

        /// <summary>
        /// 生成索引: true when the shared index scripts of converted documents are in place.
        /// </summary>
        public bool YZMakeIndex()
        {
            // Checks only that the file exists, not what it contains.
            return File.Exists(Path.Combine(SELMELIO.OSPlatform.SystemPath.IndexJSDirectory, "page_index.js"));
        }
        #endregion
    }

    /// <summary>
    /// 撤销数据
    /// </summary>
    public class RedoData
    {
        #region Property
        private int mRedoCommand = 0;           //撤销标识，用来区分是撤销还是擦除的数据。
        private string mGroup = "";             //数据分组，一次按下的分组为同一个，用来撤销到上一次
        /// <summary>
        /// Null until a caller sets Stroke.
        /// </summary>
        private StrokeCollection mStroke = null;//撤销数据
        /// <summary>
        /// 撤销标识，用来区分是撤销还是擦除的数据。
        /// </summary>
        public int RedoCommand
        {
            get { return mRedoCommand; }
            set { mRedoCommand = value; }
        }

        /// <summary>
        /// 数据分组，一次按下的分组为同一个，用来撤销到上一次
        /// </summary>
        public string Group
        {
            get { return mGroup; }
            set { mGroup = value; }
        }

        /// <summary>
        /// 撤销数据
        /// </summary>
        public StrokeCollection Stroke
        {
            get { return mStroke; }
            set { mStroke = value; }
        }

        #endregion
    }
}
