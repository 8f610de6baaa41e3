/*
 * Runs a full-screen mask window with two jobs: cutting a rectangular hole in a dimming layer, and
 * recording the user's ink and drawn objects for undo. mainPath shows oriRectGeometry, which is
 * sized on Loaded, minus drawRect. While a selection is in progress, drag events from a WinForms
 * message filter (globalClick) update drawRect through UserClickLeftButton. Strokes added to or
 * removed from mainCanvas become InkCanvasChildItem entries in UserPaintObjects, and their ids go
 * into HistoryList. Mouse-down on the canvas either clears the current selection or, in rubber
 * mode, hides the clicked object and renumbers the rectangle orders. The constructor attaches
 * every handler, and Closed detaches them and removes the message filter.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ZenlaNix.SpotLight.UserControls;
using ZenlaNix.SpotLight.Common;
using SELMELIO.Controls;
using SELMELIO.Controls.Adorners;
using SELMELIO.Controls.CustomControl;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Windows.View;
using SELMELIO.Utilities;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using UserDrawOpreateType = SELMELIO.Enums.UserDrawOpreateType;
using SELMELIO.SpotLightLib.SpotLight.View;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using System.Windows.Shell;
using SELMELIO.DataAnalytics;
using Point = System.Windows.Point;
using SELMELIO.Models;
using Size = System.Windows.Size;

namespace ZenlaNix.SpotLight.View
{
    //聚光灯和PPT遮罩层
    public partial class SpotLightWindowNew : FrameworkBaseWindow
    {
        private int moveStepLength = 3; //智能手势滑动的步长，按键盘的上下左右时，默认的像素步长
        public bool IsNeedScalPDF { get; set; }
        public bool IsPagePointHasValue { get; set; }//是否定位了，当需要跨页时的page 1 矩形开始位置
        public bool IsCross2Page { get; set; }//是否是双页矩形

        public double PageLeftPointX { get; set; }//page1 矩形开始位置X
        public double PageLeftPointY { get; set; }//page1 矩形开始位置Y
        public double PageRightPointX { get; set; }//page1 矩形开始位置X
        public double PageRightPointY { get; set; }//page1 矩形开始位置Y

        public double PageLeftPointX2 { get; set; }//page2 矩形开始位置X
        public double PageLeftPointY2 { get; set; }//page2 矩形开始位置Y
        public double PageRightPointX2 { get; set; }//page1 矩形开始位置X
        public double PageRightPointY2 { get; set; }//page1 矩形开始位置Y



        public int CurrentPageIndex { get; set; } = 0;//page1 当前索引
        public int RightPageIndex { get; set; } = 0;//page1 当前索引
        public System.EventHandler<FullScreenEventArgs>? WhenUserClickZoomInHandler;//ZoomIn事件
        public System.EventHandler<FullScreenEventArgs>? WhenUserClickZoomOutHandler;//ZoomOut事件

        public Action<Point, Point, SpotLightWindowNew>? MoveCenterHandler; //当窗体缩放时，添加一个移动居中的事件，由外层调用
        public Action<bool, bool>? ReOpenMaskWindowHandler;

        /// <summary>
        /// 当用户拖动pdf图片时触发
        /// </summary>
        public Action<bool>? UserDragPdfMove;
        public Action<FillRectDataRoot>? SaveAction;//保存的事件，保存dataMdoel 的数据
        public Action<Window, FillRectDataRoot>? SaveAsAction;//另存为的事件，保存dataMdoel 的数据
        public Action? PlayCompleted;//play完成后的事件

        /// <summary>
        /// 用户当前正在操作的视图属性对象
        /// </summary>
        private InkCanvasChildItem visualObjectModel;
        public List<InkCanvasChildItem> UserPaintObjects = new List<InkCanvasChildItem>();//用户创建出来的可视对象 
        /// <summary>
        /// Holds ids made with Guid.ToString("N"), which are 32 hex digits with no hyphens.
        /// Strokes_StrokesChanged appends the same id here and to UserPaintObjects in one step, so
        /// each history id matches one item's ID.
        /// </summary>
        public List<string> HistoryList = new List<string>();//用户操作的历史列表，用于恢复操作，文本，图形，图片等对象数据
        //包含了所有对象的集合属性，包括文字内存对象，图形对象，图片对象。用于恢复操作

        RectangleGeometry drawRect = new RectangleGeometry();//当前用户操作的矩形框
        bool isScaled;//ppt的比例是否已经计算过了
        double scale = 1; // 缩放比例
        string imageFilePath = "";
        string backgroundColor = "";
        private int baseObjectCount = -1;
        private string courseId = string.Empty;
        private int indexPlay = -1;
        private ConcurrentDictionary<string, Storyboard> storyDic = new ConcurrentDictionary<string, Storyboard>();
        private Guid mohuGuid = new Guid("5C3B789C-CF2E-B6ED-4EE4-4C80CB037D9D");
        private bool isBeginSelectRect;//是否开始选择矩形
        Point drawRectStartPoint;//矩形开始点坐标
        Point drawRectEndPoint;//矩形结束点坐标

        private bool isDrawRectCompleted;//矩形选择是否完成

        /// <summary>
        /// Read-only from outside. UserClickLeftButton reshapes the hole only while this is false
        /// and isBeginSelectRect is true.
        /// </summary>
        public bool IsDrawRectCompleted
        {
            get
            {
                return isDrawRectCompleted;
            }
        }

        public UserDrawOpreateType UserOperate { get; set; }
        private bool isUserDragPDFMoveRect;//标识用户是否拖动PDF图片时，要移动矩形框
        private bool isUserDragResize;//是否正在调解矩形的大小
        private Vector vectorDragStart;//标识用户拖动矩形框时，鼠标按下点的坐标
        private bool isUserDragMoveRect;//标识用户是否可以拖动矩形框


        //为了解决且在用户操作绘制线或箭头时，直接跳转到操作模式的问题

        //1.记录用户操作前的模式设置
        private DrawingAttributes tempDa;
        private bool isClickInInkCanvas;//用于pencil的一个过渡bool值
        private DataModel dataModel;//线条的数据模型，分解每一个线段，为后续拖动线条的一个属性做数据准备


        /// <summary>
        /// 记录用户操作时原始的模式
        /// </summary>
        private UserDrawOpreateType tempDrawOperateType = UserDrawOpreateType.ModeOperate;
        public bool IsSpotlight { get; set; }//是否是聚光灯
        private Vector endLongShoot;
        private Vector longShootDragMoveStart;
        private Vector dragMoverStart;
        private bool isClearBg;

        /// <summary>
        /// Public read, private write, so outside code sees the selection's corners but can't move
        /// them.
        /// </summary>
        public Point DrawRectStartPoint
        {
            get { return drawRectStartPoint; }
            private set { drawRectStartPoint = value; }
        }

        public Point DrawRectEndPoint
        {
            get { return drawRectEndPoint; }
             private set { drawRectEndPoint = value; }
        }

        /// <summary>
        /// Wraps isUserDragPDFMoveRect. While it is true, UserClickLeftButton returns at once, so
        /// dragging the PDF image does not also reshape the selection hole.
        /// </summary>
        public bool IsUserDragPDFMove
        {
            get
            {
                return isUserDragPDFMoveRect;
            }
            private set { isUserDragPDFMoveRect = value; }
        }

        public int CloseState { get; set; }//关闭的状态，当是closed =4状态时说明不需要进行处理，selected时关闭窗体需要保存pdf的flow点数据
        public bool IsScalCompleted { get; set; } = false;//缩放事件已经触发并完成了缩放事情

        /// <summary>
        /// 更新大图时需要移动的坐标点
        /// </summary>
        public double MaxRectWidth { get; set; }
        /// <summary>
        /// 当前矩形框移动的偏移量
        /// </summary>
        public double MaxXWidth { get; set; }

        /// <summary>
        /// Becomes the window's DataContext in the constructor. Its IsShowMode and IsTempModel
        /// flags decide on Loaded whether the toolbar is shown.
        /// </summary>
        MaskViewModel maskViewModel = new MaskViewModel();

        public bool isScaleOperate = false;
        public bool isCallMove = false;
        public bool isCallMoveStep3 = false;
        /// <summary>
        /// These use System.Drawing.Point (integer X/Y) rather than the WPF Point (double), so they
        /// hold whole-pixel screen coordinates.
        /// </summary>
        public System.Drawing.Point PDFLeftScreenCornerPoint = new System.Drawing.Point(0, 0);
        public System.Drawing.Point PDFRightScreenCornerPoint = new System.Drawing.Point(0, 0);
        /// <summary>
        /// Registered as a WinForms application message filter in the constructor. Its
        /// WhenUserDragedHandler event feeds UserClickLeftButton. MaskWindow_Closed removes it and
        /// sets it to null.
        /// </summary>
        private GlobalHandler globalClick;
        /// <summary>
        /// 由于添加了要对线条进行拖动的功能，所以我们又使用这两个属性来存储设计时的状态，为后续的恢复模式不自动跳转到对应的模式去做准备
        /// </summary>
        private InkCanvasEditingMode userEditingMode;

        /// <summary>
        /// Defaults to edit-free temporary mode: IsShowMode is false and IsTempModel is true. The
        /// InkCanvas editing mode is None, so no ink is collected until a tool sets a mode. The
        /// two-argument constructor runs this one first and then overrides the flags.
        /// </summary>
        public SpotLightWindowNew()
        {
            InitializeComponent();
            DataContext = maskViewModel;
            maskViewModel.IsShowMode = false;
            maskViewModel.IsTempModel = true;
            mainCanvas.EditingMode = InkCanvasEditingMode.None;

            Loaded += MaskWindow_Loaded;         
            PreviewKeyDown += MaskWindow_PreviewKeyDown;

            //初始化一个鼠标事件
            globalClick = new GlobalHandler();
            // The filter stays in the application's list until RemoveMessageFilter is called,
            // which MaskWindow_Closed does with this same instance.
            System.Windows.Forms.Application.AddMessageFilter(globalClick);

            globalClick.WhenUserDragedHandler += UserClickLeftButton;
            PreviewMouseLeftButtonDown += MaskWindow_PreviewMouseLeftButtonDown;
            PreviewMouseMove += MaskWindow_PreviewMouseMove1;
            PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp1;

            PreviewMouseWheel += MaskWindowNew_PreviewMouseWheel;//这个是用于鼠标滚动事件

            mainCanvas.MouseLeftButtonDown += MainCanvas_MouseLeftButtonDown;
            mainCanvas.PreviewMouseLeftButtonDown += MainCanvas_PreviewMouseLeftButtonDown;
            mainCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
            Closed += MaskWindow_Closed;
            // The handler is removed before it is added, so this window's UserDragMove appears
            // only once on the PointControl event. Closed removes it again.
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            PointControl.WhenPointControlMovedHandler += UserDragMove;
        }

        /// <summary>
        /// 清除窗体
        /// </summary>
        public void ClearWindow()
        {
            // Hides the loading cover first, then reuses the close-button handler with null sender
            // and args.
            ShowLoading(false);
            btn_Close_Click(null, null);
        }

        public void ShowLoading(bool v)
        {
            // rootCanvas is collapsed while the loading cover is shown and visible otherwise.
            rootCanvas.Visibility = v ? Visibility.Collapsed : Visibility.Visible;
            coverUc.Visibility = v ? Visibility.Visible : Visibility.Collapsed;
        }

        #region 窗体是否完成

        /// <summary>
        /// 窗体完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaskWindow_Closed(object sender, EventArgs e)
        {
            //鼠标滚动事件
            PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            PreviewMouseWheel -= MaskWindowNew_PreviewMouseWheel;
            Loaded -= MaskWindow_Loaded;
            PreviewKeyDown -= MaskWindow_PreviewKeyDown;
            // The filter is removed while globalClick still points at it. Removal needs the same
            // instance that was added, so this must happen before the field is set to null.
            System.Windows.Forms.Application.RemoveMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler -= UserClickLeftButton; 
            globalClick = null;
            PreviewMouseLeftButtonDown -= MaskWindow_PreviewMouseLeftButtonDown;
            PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            PreviewMouseLeftButtonUp -= MaskWindow_PreviewMouseLeftButtonUp1;
            mainCanvas.MouseLeftButtonDown -= MainCanvas_MouseLeftButtonDown;
            mainCanvas.PreviewMouseLeftButtonDown -= MainCanvas_PreviewMouseLeftButtonDown;
            mainCanvas.Strokes.StrokesChanged -= Strokes_StrokesChanged;
            Closed -= MaskWindow_Closed;
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            // Drops the reference to the background brush once the window is closed.
            backgroundGrid.Background = null;


        }

        /// <summary>
        /// 一个历史集合，用于处理笔操作队列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            // While isRevertOpt is set, stroke changes are not recorded. Strokes the window adds
            // or removes during that time create no history entries.
            if (isRevertOpt) return;
            string guid = string.Empty;
            // Each added stroke becomes a visible item with IsAddStroke set and Order -1. Each
            // removed stroke becomes a separate hidden item with IsRemoved set. If one event both
            // adds and removes strokes, as a replace does, the added entries are appended first
            // and the removed ones after, all in the same batch.
            foreach (var item in e.Added)
            {

                guid = Guid.NewGuid().ToString("N");
                this.UserPaintObjects.Add(new InkCanvasChildItem() { ID = guid, IsVisivile = true, UserHistoryOperate = UserHistoryOperateEnum.OperateModeEnum, UserOperate = UserDrawOpreateType.DrawFreeline, IsStroke = true, IsRemoved = false, Stroke = item, IsAddStroke = true, Order = -1 });
                this.HistoryList.Add(guid);
            }
            foreach (var item in e.Removed)
            {
                guid = Guid.NewGuid().ToString("N");
                this.UserPaintObjects.Add(new InkCanvasChildItem() { ID = guid, IsVisivile = false, UserHistoryOperate = UserHistoryOperateEnum.OperateModeHoleStroke, UserOperate = UserDrawOpreateType.DrawFreeline, IsStroke = true, IsRemoved = true, Stroke = item, IsAddStroke = false, Order = -1 });
                this.HistoryList.Add(guid);
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="isTempModel"></param>
        /// <param name="isShowModel"></param>
        public SpotLightWindowNew(bool isTempModel, bool isShowModel) : this()
        {
            // Show mode always turns temp mode off. For example, (true, true) gives IsTempModel
            // false and IsShowMode true, while (true, false) gives IsTempModel true and IsShowMode
            // false.
            this.maskViewModel.IsTempModel = isShowModel ? false : isTempModel;
            this.maskViewModel.IsShowMode = isShowModel;
        }
        #endregion
               
        private bool isSelected = false;//是否是选中的操作

        #region  鼠标事件操作
        /// <summary>
        /// 页面的向前偏移量
        /// </summary>
        public System.Action<bool> TurnPageHandler;

        public Action<SpotLightWindowNew, FillRectDataRoot, float> ExportPdfToPng7ClipHandler;//专用于Pdf导出图片的方法

        private void MainCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click is converted to screen coordinates once. Each item then maps it back with
            // PointFromScreen, because every item has its own coordinate space.
            Point point = PointToScreen(e.GetPosition(this));

            #region 选择对象功能  

            // Runs only when something is selected and the event comes from the InkCanvas itself.
            // A click on a Border whose DataContext is an item already user-selected keeps the
            // selection. Any other click clears the flags on every selected item and restores the
            // saved mode. It then returns, so the rubber branch never runs on the same click.
            if (isSelected && e.Source is InkCanvas)
            {
                if (e.OriginalSource is Border)
                {
                    FrameworkElement source = e.OriginalSource as Border;
                    if (source != null && source.DataContext != null)
                    {
                        InkCanvasChildItem item = source.DataContext as InkCanvasChildItem;
                        if (item != null && item.IsUserSelected) return;
                    }
                }

                isSelected = false;
                foreach (var item in UserPaintObjects.Where(v => v.IsSelected || v.IsUserSelected))
                {
                    item.IsSelected = false;
                    item.IsUserSelected = false;
                }
                // The mode goes back to ModeOperate if the canvas still holds DataModels, and
                // otherwise to the mode saved in tempDrawOperateType. The editing mode is restored
                // from userEditingMode.
                this.UserOperate = mainCanvas.DataModels.Count > 0 ? UserDrawOpreateType.ModeOperate : tempDrawOperateType; //恢复执行对象
                this.mainCanvas.EditingMode = userEditingMode; 
                mainCanvas.Cursor = Cursors.Arrow;
                return;
            }
            #endregion 
            #region 橡皮擦功能
            // Walks the visible items in list order and hit-tests each one at the click point.
            // Only the first item hit is erased. It is collapsed and flagged IsRemoved but stays
            // in UserPaintObjects, so AddHistory can record it. If it showed a rectangle, its
            // Order is passed to ResetOrder so the remaining order numbers close the gap.
            if (this.UserOperate == UserDrawOpreateType.UserRubber)
            {

                foreach (var item in UserPaintObjects.Where(vm =>vm.IsVisible))
                {
                    var itemPnt = item.PointFromScreen(point);
                    var result = item.InputHitTest(itemPnt);
                    if (result is FrameworkElement)
                    {
                        if (item == null)
                            return;
                        item.IsUserSelected = false;
                        item.IsRemoved = true;
                        item.Visibility = Visibility.Collapsed;
                        int order = -1;
                        if (item.IsShowRect)
                        {
                            order = item.Order;
                        }
                        item.AddHistory(true);
                        ResetOrder(order);
                        break;
                    }
                }
            }
            #endregion
        }


        /// <summary>
        /// 比如删除了定点成图的矩形框之后，需要将其他的矩形框的order重置。
        /// 传入order和一个标记
        /// </summary>
        /// <param name="order"></param>
        /// <param name="isRemove"></param>
        private void ResetOrder(int order, bool isRemove = true)
        {
            // Any order of 0 or less does nothing, including the -1 used for items without a
            // rectangle. Only rectangle items not yet removed are renumbered.
            if (order > 0)
            {
                int currentOrder = 0;
                foreach (var item in UserPaintObjects)
                {
                    if (item.IsShowRect && !item.IsRemoved)
                    {
                        // On removal, items at or above the removed order move down by one. For
                        // example, with orders 1, 2 and 3 where 2 has just been flagged removed,
                        // the item at 3 becomes 2 and the sequence is 1, 2 again.
                        if (isRemove)
                        {
                            if (item.Order < order)
                                currentOrder++;
                            else
                            {
                                item.Order = item.Order - 1;
                                currentOrder++;
                            }
                        }
                        else
                        {
                            // When isRemove is false, every live rectangle item moves up by one,
                            // whatever positive order was passed. Orders 1 and 2 become 2 and 3.
                            item.Order = item.Order + 1;
                            currentOrder++;
                        }
                    }
                }
            }
        }


        private bool isRevertOpt = false;//用户做的是恢复操作
        /// <summary>
        /// 重新设置选取项
        /// </summary>
        /// <param name="userDrawOpreate"></param>
        /// <param name="brush"></param>
        private void ReSetSelectOperate(UserDrawOpreateType userDrawOpreate, Brush brush = null)
        {
            // Checks the toolbar entry for the given mode and sets its brush in the view model.
            // The chained assignment gives StrokeBrush and the tool's own colour the same brush
            // instance. A null brush falls back to white for element selection and polygon, and to
            // red for text and the drawing tools. Rubber only sets its check and leaves the brush
            // alone. Other values change nothing.
            switch (userDrawOpreate)
            {
                case UserDrawOpreateType.InkCanvasSelectElement:
                    this.maskViewModel.IsOperateChecked = true;
                    // Exactly one of the first two blur options ends up checked, chosen by
                    // isClearBg, and the third is cleared.
                    this.maskViewModel.IsMoHuChecked = !isClearBg;
                    this.maskViewModel.IsMoHu2Checked = isClearBg;
                    this.maskViewModel.IsMoHu3Checked = false;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectedColor = brush == null ? new SolidColorBrush(Colors.White) : brush;
                    break;
                case UserDrawOpreateType.Text:
                    this.maskViewModel.IsTextChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectedFontColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.DrawFreeline:
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.IsDrawFreelineChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.DrawEllp: this.maskViewModel.IsDrawEllpChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.DrawLine:
                    this.maskViewModel.IsDrawLineChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.DrawRect:
                    this.maskViewModel.IsDrawRectChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.DrawArrow:
                    this.maskViewModel.IsDrawArrowChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.DrawSpotLine:
                    this.maskViewModel.IsDrawSpotLineChecked = true;
                    this.maskViewModel.IsDrawChecked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor = brush == null ? new SolidColorBrush(Colors.Red) : brush;
                    break;
                case UserDrawOpreateType.UserRubber:
                    this.maskViewModel.IsRubberChecked = true;
                    break;
                case UserDrawOpreateType.DrawPloygon:
                    this.maskViewModel.IsOperateChecked = true;
                    this.maskViewModel.IsMoHuChecked = false;
                    this.maskViewModel.IsMoHu2Checked = false;
                    this.maskViewModel.IsMoHu3Checked = true;
                    this.maskViewModel.StrokeBrush = this.maskViewModel.SelectedColor = brush == null ? new SolidColorBrush(Colors.White) : brush;
                    break;
            }
        }

        #endregion
        #region 窗体加载完成后的操作  和设置初始化操作
        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {

            //膜窗体打开且不是浏览模式和可编辑模式时则要避免工具条的显示
            if (!this.maskViewModel.IsShowMode || this.maskViewModel.IsTempModel)
            {
                this.toolBar.Visibility = Visibility.Hidden;
            }
            // Built here because ActualWidth and ActualHeight are known once layout has run. The
            // rectangle runs 100 units below the window height. oriRectGeometry is assigned only
            // here, and UserClickLeftButton cuts the selection hole out of it.
            oriRectGeometry = new RectangleGeometry();
            oriRectGeometry.Rect = new Rect(new Point(0, 0), new Point(ActualWidth, ActualHeight+100));
            mainPath.Data = oriRectGeometry;

            mainCanvas.ForceCursor = true;
            this.slider_LineWidth.Value = this.maskViewModel.LineWidth;
            SetDrawingAttributes();
        }


        private bool isEmbedResource = false;//标识是否编译压缩进去了
        private bool isLongShoot;
        private double longImageHeight = 0;//当前长截图的高度
        #endregion

        #region 整体的鼠标左键点击事件，用于更新矩形框选择的显示界面


        /// <summary>
        /// Called by the message filter's drag event. It does nothing while the PDF is being
        /// dragged or in show mode. Otherwise, while a selection has begun but is not finished, it
        /// follows the pointer in mainCanvas coordinates.
        /// </summary>
        private void UserClickLeftButton(object sender, MouseEventArgs? e)
        {
            if (e.Source != null)
            {
                var sourceName = e.Source.GetType().Name;
            }

            if (IsUserDragPDFMove) return;
            if (maskViewModel.IsShowMode) return;
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                drawRectStartPoint = drawRectStartPoint;
                drawRectEndPoint = e.GetPosition(mainCanvas);
                // An end point of exactly (7, 7) is ignored and leaves the hole as it was.
                if (drawRectEndPoint.X == 7 && drawRectEndPoint.Y == 7)
                    return;
                // Rect(Point, Point) orders the corners itself, so dragging up-left works. For
                // example, start (100, 100) and end (40, 60) give a Rect at (40, 60), 60 wide and
                // 40 high.
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                // Exclude removes drawRect from the full-window geometry, so mainPath paints
                // everywhere except the selected area. The toolbar is then moved next to the new
                // end point.
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                this.RefreshTooBarPosion(drawRectEndPoint);

            }
        }
        #endregion
        bool isIniCompleted = false;
        int imageWTemp = 0, imageHTemp = 0;
        private System.Windows.Media.RectangleGeometry oriRectGeometry;

        /// <summary>
        /// 组合的处理流程，用于画多边形和完成定点成图的操作
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool ProcessPloygon(MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                if (this.mainCanvas.IsDrawNewPoint && this.mainCanvas.DataModels.Count > 0) //第一步逻辑
                {
                    this.mainCanvas.IsDrawNewPoint = false;
                    ReStorePath();
                }
                else if (e.Source is InkCanvasChildItem) //第二步逻辑
                {
                    InkCanvasChildItem item = e.Source as InkCanvasChildItem;
                    if (item == null || (item.UserOperate != UserDrawOpreateType.DrawPloygon && item.OriUserOperate != UserDrawOpreateType.DrawPloygon))
                    {
                        return false;
                    }
                    item.IsSelected = false;
                    item.IsUserSelected = false;//只要双击了就恢复掉
                    if (mainCanvas.DataModels != null && mainCanvas.DataModels.Count > 0)
                    {
                        ReStorePath();
                    }
                    ShowAsPointControl(item);
                }
                e.Handled = true;
                return true;
            }
            else if (this.mainCanvas.DataModels.Count > 0 && this.mainCanvas.IsDrawNewPoint == false)
            {
                // A single click while a path is shown and no points are being added. A hit on one
                // of the first model's point controls returns true without restoring, so the
                // control can be dragged. A click anywhere else restores the path.
                System.Windows.Point p2 = PointToScreen(e.GetPosition(this));
                bool isOnPointControl = false;
                foreach (var controlItem in this.mainCanvas.DataModels[0].PointControls)
                {
                    var itemPnt = controlItem.PointFromScreen(p2);
                    var result = controlItem.InputHitTest(itemPnt);
                    if (result is FrameworkElement)
                    {
                        isOnPointControl = true;
                        break;
                    }
                }
                if (isOnPointControl)
                {
                    return true;
                }
                ReStorePath();
                return true;
            }
            // No DataModels, or points still being added, leaves single clicks to the caller.
            return false;
        }




    }
}
