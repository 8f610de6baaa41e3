/*
 * Shows an overlay window that darkens the screen except for one rectangular hole, in which the
 * user draws opaque rectangles and polygons, renumbers them, saves them, or replays them later.
 * The hole lives in drawRectStartPoint and drawRectEndPoint. Every path that changes it (first
 * drag, moving, the eight resize handles, MoveSpotWindow, ScaleMask, IniData) subtracts drawRect
 * from oriRectGeometry into mainPath and moves and sizes mainCanvas to match. oriRectGeometry is
 * created in MaskWindow_Loaded, so these updates expect the window to have loaded. Drawn items are
 * GraphicsObject entries in UserPaintObjects, with HistoryList as the undo stack of IDs. Saving
 * writes everything in screen coordinates to a FillRectDataRoot, which IniData reads back and the
 * ICardPlayer members replay by fading items in Order.
 */
namespace SELMELIO.Magnifier.SpotLight.View
{
    using DragControlDragBehavior = SELMELIO.SpotLightLib.SpotLight.Behaviors.DragControlDragBehavior;
    using ZenlaNix.SpotLight.UserControls;
    using SELMELIO.SpotLightLib.SpotLight.Enums;
    using SELMELIO.Controls.Adorners;
    using SELMELIO.DataAnalytics.Activity;
    using SELMELIO.DataAnalytics.Bootstrap;
    using SELMELIO.Enums;
    using SELMELIO.Magnifier.SpotLight.Behaviors;
    using SELMELIO.Magnifier.SpotLight.UserControls;
    using SELMELIO.Magnifier.SpotLight.ViewModels;
    using SELMELIO.Models;
    using SELMELIO.Models.Interface;
    using SELMELIO.Utilities;
    using SELMELIO.Windows;
    using SELMELIO.Windows.ScreenColorPicker;
    using SELMELIO.Windows.View;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using GraphicsObject = SELMELIO.Controls.Adorners.InkCanvasChildItem;
    using Path = System.Windows.Shapes.Path;

    public partial class MaskProWindowNew : FrameworkBaseWindow, ICardPlayer
    {
       
        #region  分页幻灯片遮罩用到的 
        /// <summary>
        /// 页坐标是否有值
        /// </summary>
        public bool IsPagePointHasValue { get; set; }
        /// <summary>
        /// 左侧页的起点X
        /// </summary>
        public double PageLeftPointX { get; set; }

        /// <summary>
        /// 左侧页的起点Y
        /// </summary>
        public double PageLeftPointY { get; set; }

        /// <summary>
        /// 右侧页的终点X
        /// </summary>
        public double PageRightPointX { get; set; }

        /// <summary>
        /// 右侧页的终点Y
        /// </summary>
        public double PageRightPointY { get; set; }

        /// <summary>
        /// 当前页页码
        /// </summary>
        public int CurrentPageIndex { get; set; }
        /// <summary>
        /// 右侧页页码
        /// </summary>
        public int RightPageIndex { get; set; }

        /// <summary>
        /// 用户当前的操作状态
        /// </summary>
        public UserDrawOpreateType UserOperate { get; set; }
        /// <summary>
        /// 保存动作Handler
        /// </summary>
        public Action<FillRectDataRoot, MaskProWindowNew> SaveAction;
        /// <summary>
        /// 放大照用到的变量
        /// </summary>
        public System.EventHandler<FullScreenEventArgs> WhenUserClickZoomInHandler;

        /// <summary>
        /// 重新打开幻灯片放大遮罩窗口handler
        /// </summary>
        public EventHandler ReOpenMaskWindowHandler;
        public Action ShowModelMoveCompleted;
        public Action PlayCompleted;
        /// <summary>
        /// 遮罩窗口框的起始点
        /// </summary>
        public Point DrawRectStartPoint
        {
            get { return drawRectStartPoint; }
            private set { drawRectStartPoint = value; }
        }
        /// <summary>
        /// 遮罩窗口框的结束点
        /// </summary>
        public Point DrawRectEndPoint
        {
            get { return drawRectEndPoint; }
            private set { drawRectEndPoint = value; }
        }
        /// <summary>
        /// //用户拖拽移动PDF时用到的变量。用来退出拖拽移动底层PDF状态时
        /// </summary>

        public bool IsUserDragPDFMove
        {
            get { return isUserDragPDFMoveRect; }
            private set { isUserDragPDFMoveRect = value; }
        }
        /// <summary>
        /// Polled every 100 ms by the background wait in btn_Scale_Click. It is set true by
        /// CallLastStep, or through its field by ScaleMask, and that lets MoveCenterHandler run.
        /// </summary>
        public bool IsScalCompleted
        {
            get { return isScalCompleted; }
            set { isScalCompleted = value; }
        }
        /// <summary>
        /// SetModel raises this with true when it enters document-drag mode, where mainCanvas stops
        /// taking hits. It raises it with false for the hole-move mode and the plain drawing mode.
        /// </summary>
        public Action<bool> UserDragPdfMove;
        /// <summary>
        /// 当前放大照上显示的页左边的起点
        /// </summary>
        public System.Drawing.Point PDFLeftScreenCornerPoint = new System.Drawing.Point(0, 0);
        /// <summary>
        /// 当前放大照上显示的页右边的起点
        /// </summary>
        public System.Drawing.Point PDFRightScreenCornerPoint = new System.Drawing.Point(0, 0);

        /// <summary>
        /// Invoked once a zoom has completed, on the dispatcher at render priority, with the hole
        /// corners as they are at that moment.
        /// </summary>
        public Action<MaskProWindowNew, Point, Point> MoveCenterHandler;
        /// <summary>
        /// Bound as DataContext. It carries IsShowMode, SelectedColor, StrokeBrush and LineWidth,
        /// which decide both the styling of new objects and whether editing handlers react at all.
        /// </summary>
        private MaskProViewModel maskProViewModel = new MaskProViewModel();

        //顶层矩形
        private RectangleGeometry drawRect = new RectangleGeometry();

        //底层矩形
        private RectangleGeometry oriRectGeometry;
        /// <summary>
        /// The rectangle being dragged out right now. A press in DrawRect mode creates it,
        /// MaskWindow_PreviewMouseMove1 grows it, and mouse up either keeps it or discards it, then
        /// sets this back to null.
        /// </summary>
        private GraphicsObject visualObjectModel;
        /// <summary>
        /// Holds every drawn rectangle and polygon, including ones flagged IsRemoved; those stay
        /// here so undo can bring them back, and most searches filter them out. Order values of
        /// live IsShowRect items form the numbered playback sequence starting at 1.
        /// </summary>
        public List<GraphicsObject> UserPaintObjects = new List<GraphicsObject>();
        /// <summary>
        /// Turns true when the first hole drag ends or when IniData loads a saved hole. Until then
        /// a press on the overlay starts a hole, and mainPath presses are ignored.
        /// </summary>
        private bool isDrawRectCompleted;
        /// <summary>
        /// True from the press that starts the hole until its release. While it is true and
        /// isDrawRectCompleted is false, UserClickLeftButton stretches the hole to the pointer.
        /// </summary>
        private bool isBeginSelectRect;

        /// <summary>
        /// The two hole corners. At the end of the first drag they are reordered to top-left and
        /// bottom-right. Moves, resizes, MoveSpotWindow, ScaleMask and IniData all overwrite them.
        /// </summary>
        private Point drawRectStartPoint;
        private Point drawRectEndPoint;
        /// <summary>
        /// Set true when a zoom is requested, and back to false on the dispatcher after the
        /// completion wait ends.
        /// </summary>
        public bool isScaleOperate = false;

        //用户拖动底层PDF的拖动操作
        private bool isUserDragPDFMoveRect;

        public bool isCallMove = false; //F5放大时，正在向幻灯片撒手
        public bool isCallMoveStep3 = false; //F5放大时，正在向幻灯片撒手，撒手完成
        // 遮罩背景
        private string backgroundColor = "";
        /// <summary>
        /// Taken from IniData's input and written unchanged into the saved FillRectDataRoot.
        /// </summary>
        private string courseId = string.Empty;
        #endregion

        //改变遮罩窗口大小的拖拽点
        private PointControl pointControlLeftTop;
        /// <summary>
        /// The eight hole resize handles. AddPC creates them once, on the first hole or in IniData,
        /// and UpdatePC only moves them afterwards. ShowOrHidePointControl does nothing until all
        /// eight exist.
        /// </summary>
        private PointControl pointControlTop;
        private PointControl pointControlRightTop;
        private PointControl pointControlRight;
        private PointControl pointControlBottomRight;
        private PointControl pointControlBottom;
        private PointControl pointControlBottomLeft;
        private PointControl pointControlLeft;

        //鼠标的自定义类
        private GlobalHandler globalClick;
        //保存用户手中的标注设置
        private InkCanvasEditingMode userEditingMode;
        /// <summary>
        /// Set on the first move event of a handle drag, so that event alone hides the handles and
        /// records the drag origin. Mouse up clears it and puts the handles back.
        /// </summary>
        private bool isUserDragResize;
        /// <summary>
        /// Last pointer position in rootCanvas coordinates while moving the hole. Each press sets
        /// it, and mainPath_MouseMove replaces it after computing every step.
        /// </summary>
        private Vector vectorDragStart;
        /// <summary>
        /// Set by SetModel in hole-move mode. In that mode mainPath_MouseMove drags the hole while
        /// the left button is held.
        /// </summary>
        private bool isUserDragMoveRect;
        private DrawingAttributes tempDa;
        private DrawingAttributes mohuDrawingAttributes;
        //是否点击在标注区内
        private bool isClickInInkCanvas;
        /// <summary>
        /// The polygon being clicked together. The first click in PolygonDrag mode creates it, and
        /// ReStorePath resets it to null when it commits the open point sets.
        /// </summary>
        private DataModel dataModel;
        /// <summary>
        /// Undo stack of object IDs, plus the stroke marker strings that btn_Revert_Click skips.
        /// Each new object pushes its ID, objects can push more through AddHistory, and undo pops
        /// the newest.
        /// </summary>
        public List<string> HistoryList = new List<string>();
        /// <summary>
        /// SetModel records the mode here. Clearing a selection by clicking empty canvas restores
        /// it to UserOperate, unless polygon point sets are still open.
        /// </summary>
        private UserDrawOpreateType tempDrawOperateType;
        //是否是点中了标注
        private bool isSelected;
        /// <summary>
        /// Once true, further zoom clicks return at once; no code in this class sets it back.
        /// </summary>
        private bool isScaled;
        /// <summary>
        /// Stays -1 until IniData sets it to the number of loaded items. Undo refuses to pop below
        /// that depth.
        /// </summary>
        private int baseObjectCount = -1;
        public int FontSize { get; set; } = 12;
        /// <summary>
        /// Pointer position in rootCanvas coordinates at the previous handle-drag event.
        /// UserDragMove computes each step as current minus this, then replaces it.
        /// </summary>
        private Vector dragMoverStart;
        //放大完成
        private bool isScalCompleted;
        private bool _disposed;
        private bool isClearBg;
        private Brush tempBrush;
        /// <summary>
        /// Key under which SetMohuDrawingAttributes tags the canvas drawing attributes. The tag is
        /// added only if it is not already present.
        /// </summary>
        private Guid mohuGuid = new Guid("5C3B789C-CF2E-B6ED-4EE4-4C80CB037D9D");
        //演示自动播放时的序号
        private int indexPlay = -1;
        //帆布移动的步长
        private int moveStepLength = 3;
        /// <summary>
        /// Running fade storyboards, keyed by object ID. Resetting playback and stepping back stop
        /// them and then put the opacity back.
        /// </summary>
        private ConcurrentDictionary<string, Storyboard> storyDic = new ConcurrentDictionary<string, Storyboard>();

        /// <summary>
        /// Subscribes the window, canvas, message-filter and handle events once.
        /// MaskProWindow_Closed removes the same set again.
        /// </summary>
        public MaskProWindowNew()
        {
            InitializeComponent();

            DataContext = maskProViewModel;

            // No ink is collected by default. Rectangles and polygons are built by the mouse
            // handlers below, and only the eraser mode turns an ink mode on.
            mainCanvas.EditingMode = InkCanvasEditingMode.None;


            Closed += MaskProWindow_Closed;
            Closing += MaskProWindowNew_Closing;

            Loaded += MaskWindow_Loaded;
            this.PreviewKeyDown += MaskWindow_PreviewKeyDown;
            //用户拖拽和点击自定义类
            globalClick = new GlobalHandler();
            // Adds GlobalHandler to the WinForms application's message filter list. Its drag
            // notifications reach UserClickLeftButton, and the filter stays registered until the
            // window closes.
            System.Windows.Forms.Application.AddMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler += UserClickLeftButton;

            //鼠标左击在整个遮罩窗口标注处理函数
            this.PreviewMouseLeftButtonDown += MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove += MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp1;

            mainCanvas.MouseLeftButtonDown += MainCanvas_MouseLeftButtonDown;
            mainCanvas.PreviewMouseLeftButtonDown += MainCanvas_PreviewMouseLeftButtonDown;

            //改变标注矩形大小拖拽点
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            // WhenPointControlMovedHandler is static, so it is shared by every PointControl of
            // every window. Removing first keeps this window subscribed only once, and the
            // handle's own PosionType tells UserDragMove which edge to move.
            PointControl.WhenPointControlMovedHandler += UserDragMove;
        }

        private void MaskProWindowNew_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Reverses each subscription made in the constructor. The static handle event and the
        /// application message filter both hold references to this window until they are removed
        /// here.
        /// </summary>
        private void MaskProWindow_Closed(object sender, EventArgs e)
        {
            Loaded -= MaskWindow_Loaded;
            this.PreviewKeyDown -= MaskWindow_PreviewKeyDown;

            System.Windows.Forms.Application.RemoveMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler -= UserClickLeftButton;
            globalClick = null;

            //鼠标左击在整个遮罩窗口标注处理函数
            this.PreviewMouseLeftButtonDown -= MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp -= MaskWindow_PreviewMouseLeftButtonUp1;

            mainCanvas.MouseLeftButtonDown -= MainCanvas_MouseLeftButtonDown;
            mainCanvas.PreviewMouseLeftButtonDown -= MainCanvas_PreviewMouseLeftButtonDown;

            //改变标注矩形大小拖拽点
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
        }
        //点击在透明处，取消选中状态
        private void MainCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Converting to screen coordinates lets each object hit-test the press in its own
            // coordinate space further down.
            Point point = this.PointToScreen(e.GetPosition(this));
            // With an object selected, a press that lands on the canvas itself ends the selection.
            // The exception is a press on a Border whose DataContext is the object already
            // selected.
            if (isSelected && e.Source is InkCanvas)
            {
                if (e.OriginalSource is Border)
                {
                    FrameworkElement element = e.OriginalSource as FrameworkElement;
                    if (element != null && element.DataContext != null)
                    {
                        GraphicsObject model = element.DataContext as GraphicsObject;
                        if (model != null && model.IsUserSelected)
                        {
                            return;
                        }
                    }
                }
                isSelected = false;
                foreach (GraphicsObject item in UserPaintObjects.Where(v => v.IsSelected || v.IsUserSelected))
                {
                    item.IsSelected = false;
                    item.IsUserSelected = false;
                }

                optionBorder.Visibility = Visibility.Collapsed;
                // If polygon point sets are still open, the mode becomes None instead of the mode
                // remembered before the selection.
                this.UserOperate = mainCanvas.DataModels.Count > 0 ? UserDrawOpreateType.None : tempDrawOperateType;
                mainCanvas.EditingMode = userEditingMode;
                mainCanvas.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }
            // In eraser mode, the first visible object in list order whose own hit test finds an
            // element is hidden, flagged removed and recorded for undo.
            if (this.UserOperate == UserDrawOpreateType.DeleteTo)
            {
                foreach (var item in UserPaintObjects.Where(vm => vm.IsVisible))
                {
                    Point itemPoint = item.PointFromScreen(point);
                    var resultA = item.InputHitTest(itemPoint);
                    if (resultA is FrameworkElement)
                    {
                        if (item == null)
                        {
                            return;
                        }
                        item.IsUserSelected = false;
                        item.IsRemoved = true;
                        item.Visibility = Visibility.Collapsed;
                        // Only numbered (IsShowRect) objects pass their Order to ResetOrder, and
                        // -1 leaves the numbering alone. For example, removing 2 from live orders
                        // 1, 2, 3 leaves 1 and 2, because the old 3 drops to 2.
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
        }

        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Outside show mode the toolbar stays hidden until the first hole drag ends, when the
            // mouse-up handler shows it.
            if (!maskProViewModel.IsShowMode)
            {
                this.toolBar.Visibility = Visibility.Hidden;
            }
            oriRectGeometry = new RectangleGeometry();
            // The outer shape covers the whole window plus 100 extra units of height. The hole is
            // always subtracted from this shape to produce the darkened overlay.
            oriRectGeometry.Rect = new Rect(new Point(0, 0), new Point(this.ActualWidth, this.ActualHeight + 100));
            mainPath.Data = oriRectGeometry;
            mainCanvas.ForceCursor = true;
            SetDrawingAttributes();
            // Starts in numbered-rectangle mode, the same state as clicking btn_MoHu.
            btn_MoHu_Click(null, null);
        }

        /// <summary>
        /// Runs for drag messages reported by the message filter. Only during the first hole drag
        /// does it stretch the hole to the pointer and redraw the overlay and toolbar.
        /// </summary>
        private void UserClickLeftButton(object sender, MouseEventArgs e)
        {
            if (e.Source != null)
            {
                var tname = e.Source.GetType().Name;
            }

            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            //用户在确定矩形框大小
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                Point drawRectStartPointNow = drawRectStartPoint;
                drawRectEndPoint = e.GetPosition(mainCanvas);
                // A reported position of exactly (7, 7) is dropped, and the hole keeps its last
                // size.
                if (drawRectEndPoint.X == 7 && drawRectEndPoint.Y == 7)
                {
                    return;
                }

                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                // Exclude subtracts the hole from the full-window shape, so mainPath fills
                // everything except the hole.
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);
            }
        }

        /// <summary>
        /// Starts a new rectangle in DrawRect mode at the press point, 1x1 at first, which the move
        /// handler then grows. Polygon double clicks and an existing selection take precedence, and
        /// show mode draws nothing.
        /// </summary>
        private void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ProcessPloygon(e))
            {
                return;
            }
            if (isSelected)
            {
                return;
            }
            isClickInInkCanvas = true;
            Point point = new Point();
            try
            {
                if (maskProViewModel.IsShowMode)
                {
                    return;
                }
                point = e.GetPosition(mainCanvas);
                // Only presses strictly inside the hole area, 0 < x < hole width and 0 < y < hole
                // height in canvas coordinates, start an object.
                if (point.X > 0 && point.X < drawRect.Rect.Width && point.Y > 0 && point.Y < drawRect.Rect.Height)
                {
                    Point endPoint = new Point(point.X + 1, point.Y + 1);

                    visualObjectModel = null;

                    bool isNeedRefresh = false;
                    //画矩形
                    if (this.UserOperate == UserDrawOpreateType.DrawRect)
                    {
                        visualObjectModel = new GraphicsObject();
                        visualObjectModel.IsEditable = true;
                        // A numbered rectangle gets one more than the count of live numbered
                        // objects; with orders 1 and 2 present, the new one gets 3. In the
                        // isClearBg style it gets Order -1 and no visible number.
                        int orderMax = UserPaintObjects.Where(v => v.IsShowRect && !(v.IsRemoved)).Count();
                        if (!isClearBg)
                        {
                            orderMax += 1;
                            visualObjectModel.OrderVisibility = Visibility.Visible;
                            visualObjectModel.Order = orderMax;
                        }
                        else
                        {
                            visualObjectModel.Order = -1;
                            visualObjectModel.OrderVisibility = Visibility.Collapsed;
                        }
                        visualObjectModel.RenderTransform = new RotateTransform();
                        visualObjectModel.UserOperate = UserDrawOpreateType.DrawRect;
                        visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.Add;
                        string tempGuid = Guid.NewGuid().ToString("N");
                        visualObjectModel.ID = "visual_" + tempGuid;
                        visualObjectModel.Start = new Point(point.X, point.Y);
                        visualObjectModel.End = new Point(endPoint.X, endPoint.Y);
                        visualObjectModel.Brush = maskProViewModel.SelectedColor;
                        visualObjectModel.StrokeBrush = maskProViewModel.StrokeBrush;

                        // The visible Rectangle ignores hit tests, so clicks reach the
                        // GraphicsObject around it. Its opacity is 0.95 in the isClearBg style and
                        // 0.7 otherwise.
                        Rectangle r = new Rectangle();
                        r.IsHitTestVisible = false;
                        r.Name = "rect_" + tempGuid;
                        r.Width = 1;
                        r.Height = 1;
                        r.Opacity = isClearBg ? 0.95 : 0.7;
                        r.Fill = maskProViewModel.SelectedColor;
                        r.StrokeThickness = maskProViewModel.LineWidth;
                        r.Stroke = maskProViewModel.StrokeBrush;
                        visualObjectModel.Content = r;
                        //画板中添加遮罩矩形组件
                        mainCanvas.Children.Add(visualObjectModel);
                        // Left and Top take the smaller coordinate on each axis, so the object's
                        // top-left is right whichever direction it is dragged.
                        visualObjectModel.SetValue(InkCanvas.TopProperty, point.Y > endPoint.Y ? endPoint.Y : point.Y);
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, point.X > endPoint.X ? endPoint.X : point.X);
                        UserPaintObjects.Add(visualObjectModel);

                        // The ID goes onto the undo stack now. The mouse, history and drag
                        // handlers are attached only on release, and only if the object turns out
                        // large enough.
                        HistoryList.Add(visualObjectModel.ID);
                        isNeedRefresh = true;
                    }
                    return;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Resets the cursor on leaving an object, except during a drag or while a polygon is being
        /// drawn.
        /// </summary>
        private void VisualObject_MouseLeave(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed || this.UserOperate == UserDrawOpreateType.PolygonDrag)
            {
                return;
            }
            mainCanvas.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Shows a move cursor over an object when editing is possible, no button is held and no
        /// polygon is being drawn.
        /// </summary>
        private void RectangleBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed || this.UserOperate == UserDrawOpreateType.PolygonDrag)
            {
                return;
            }
            mainCanvas.ForceCursor = true;
            mainCanvas.Cursor = System.Windows.Input.Cursors.SizeAll;
        }

        /// <summary>
        /// Selects an object. Open point sets are committed first, every other selection is
        /// cleared, and the colour, style toggles and option panel are set from the object, so
        /// later colour, order, delete and arrow-key actions apply to it.
        /// </summary>
        private void VisualObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskProViewModel.IsShowMode || this.UserOperate == UserDrawOpreateType.PolygonDrag)
            {
                return;
            }
            ReStorePath();
            if (sender is GraphicsObject)
            {
                GraphicsObject visual = sender as GraphicsObject;
                if (visual == null)
                {
                    return;
                }

                foreach (GraphicsObject item in UserPaintObjects.Where(v => v.IsSelected || v.IsUserSelected))
                {
                    item.IsSelected = false;
                    item.IsUserSelected = false;
                }

                // Copies the object's style into isClearBg, so the next rectangle drawn gets the
                // same numbered or unnumbered style.
                isClearBg = !visual.IsShowRect;

                visual.IsSelected = true;

                mainCanvas.ResizeEnabled = true;
                btn_operate.IsChecked = true;
                optionBorder.Visibility = Visibility.Visible;

                maskProViewModel.StrokeBrush = maskProViewModel.SelectedColor = visual.Brush;

                // Polygons are not resized through the canvas. With the remembered mode set to
                // None, clearing this selection leaves no drawing mode active.
                if (visual.UserOperate == UserDrawOpreateType.PolygonDrag)
                {
                    this.tempDrawOperateType = UserDrawOpreateType.None;
                    mainCanvas.ResizeEnabled = false;
                    btn_DrawPolygon.IsChecked = true;
                }
                else
                {
                    this.tempDrawOperateType = visual.UserOperate;
                    btn_MoHu.IsChecked = visual.IsShowRect;
                    btn_MoHu2.IsChecked = !visual.IsShowRect;
                }


                // MainCanvas_PreviewMouseLeftButtonDown puts this editing mode back on the canvas
                // when the selection is cleared.
                userEditingMode = InkCanvasEditingMode.None;
                visual.IsUserSelected = true;
                isSelected = true;
            }
        }

        /// <summary>
        /// Ends whichever drag is active. A new rectangle is kept or discarded. The first hole drag
        /// is normalised, clamped to the document corners and turned into the editing area with
        /// handles. A handle resize brings the handles and canvas back.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {
            isClickInInkCanvas = false;
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            if (visualObjectModel != null)
            {
                GraphicsObject m = UserPaintObjects.LastOrDefault();
                // 过滤松手过快，产生的无效颜色块
                if (m != null && m.ID == visualObjectModel.ID)
                {
                    // The width stays NaN if the pointer never moved, because only the move
                    // handler sets it. That case, and any area under 4 (for example 1x3), removes
                    // the object; otherwise its handlers are attached now.
                    if (double.IsNaN(m.Width) || double.IsNaN(m.Height) || m.Width * m.Height < 4)
                    {
                        mainCanvas.Children.Remove(m);
                        UserPaintObjects.Remove(m);
                    }
                    else
                    {
                        AddItemHandler(m);
                    }
                }
                visualObjectModel = null;
            }

            //用户选择拖动层面下的内容
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                isDrawRectCompleted = true;
                isBeginSelectRect = false;

                // The corners are reordered so start is top-left and end is bottom-right. A drag
                // from (300, 200) to (100, 50) gives (100, 50) and (300, 200).
                Point leftTop = new Point(Math.Min(drawRectStartPoint.X, drawRectEndPoint.X), Math.Min(drawRectEndPoint.Y, drawRectStartPoint.Y));

                Point rightBottom = new Point(Math.Max(drawRectStartPoint.X, drawRectEndPoint.X), Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y));
                drawRectStartPoint = leftTop;
                drawRectEndPoint = rightBottom;

                if (!maskProViewModel.IsShowMode)
                {
                    // Clamping is done in screen coordinates against PDFLeftScreenCornerPoint and
                    // PDFRightScreenCornerPoint, then the result is converted back to canvas
                    // coordinates.
                    Point drawRectStartPointNow = mainCanvas.PointToScreen(drawRectStartPoint);
                    Point drawRectEndPointNow = mainCanvas.PointToScreen(drawRectEndPoint);
                    // Width and height are taken before clamping. They restore the size when both
                    // corners get pushed onto the same bound.
                    double distanceX = Math.Abs(drawRectStartPointNow.X - drawRectEndPointNow.X);
                    double distanceY = Math.Abs(drawRectStartPointNow.Y - drawRectEndPointNow.Y);
                    if (drawRectStartPointNow.X < this.PDFLeftScreenCornerPoint.X)
                    {
                        drawRectStartPointNow.X = this.PDFLeftScreenCornerPoint.X;
                    }
                    if (drawRectStartPointNow.Y < this.PDFLeftScreenCornerPoint.Y)
                    {
                        drawRectStartPointNow.Y = this.PDFLeftScreenCornerPoint.Y;
                    }

                    if (drawRectStartPointNow.X > this.PDFRightScreenCornerPoint.X)
                    {
                        drawRectStartPointNow.X = this.PDFRightScreenCornerPoint.X;
                    }

                    if (drawRectStartPointNow.Y > this.PDFRightScreenCornerPoint.Y)
                    {
                        drawRectStartPointNow.Y = this.PDFRightScreenCornerPoint.Y;
                    }

                    if (drawRectEndPointNow.X > this.PDFRightScreenCornerPoint.X)
                    {
                        drawRectEndPointNow.X = this.PDFRightScreenCornerPoint.X;
                    }
                    if (drawRectEndPointNow.Y > this.PDFRightScreenCornerPoint.Y)
                    {
                        drawRectEndPointNow.Y = this.PDFRightScreenCornerPoint.Y;
                    }
                    if (drawRectEndPointNow.X < this.PDFLeftScreenCornerPoint.X)
                    {
                        drawRectEndPointNow.X = this.PDFLeftScreenCornerPoint.X;
                    }

                    if (drawRectEndPointNow.Y < this.PDFLeftScreenCornerPoint.Y)
                    {
                        drawRectEndPointNow.Y = this.PDFLeftScreenCornerPoint.Y;
                    }
                    //如果相等则做一小段偏移，不然矩形会为空
                    if (drawRectEndPointNow.X == drawRectStartPointNow.X
                        && drawRectEndPointNow.X <= this.PDFLeftScreenCornerPoint.X)
                    {
                        // Suppose a hole 80 wide lies entirely left of the document. Both X values
                        // clamp to the left bound, so the end is pushed 80 to the right and the
                        // hole keeps its width.
                        drawRectEndPointNow.X = drawRectEndPointNow.X + distanceX;
                    }
                    else if (drawRectEndPointNow.X == drawRectStartPointNow.X
                        //不然都到了右边
                         && drawRectStartPointNow.X >= this.PDFRightScreenCornerPoint.X)
                    {
                        // If both X values clamp to the right bound, the start is pulled back by
                        // the original width instead.
                        drawRectStartPointNow.X = drawRectStartPointNow.X - distanceX;
                    }
                    // For Y, a collapse at the bottom bound moves the start up by the original
                    // height, and any other collapse moves the end down by it.
                    if (drawRectEndPointNow.Y == drawRectStartPointNow.Y
                        && drawRectStartPointNow.Y >= this.PDFRightScreenCornerPoint.Y)
                    {
                        drawRectStartPointNow.Y = drawRectStartPointNow.Y - distanceY;
                    }
                    else if (drawRectEndPointNow.Y == drawRectStartPointNow.Y
                     && drawRectEndPointNow.Y <= this.PDFRightScreenCornerPoint.Y)
                    {
                        drawRectEndPointNow.Y = drawRectEndPointNow.Y + distanceY;
                    }
                    drawRectStartPoint = mainCanvas.PointFromScreen(drawRectStartPointNow);
                    drawRectEndPoint = mainCanvas.PointFromScreen(drawRectEndPointNow);

                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                    RefreshTooBarPosion(drawRectEndPoint);
                }

                this.toolBar.Visibility = Visibility.Visible;

                // mainCanvas is placed over the hole and sized to it. Drawn objects therefore use
                // coordinates relative to the hole's top-left corner.
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                mainCanvas.Visibility = Visibility.Visible;

                // Passing false creates the eight handles. Besides IniData, this first-hole path
                // is the only caller that creates them.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, false);
                mainPath.Fill = (this.Resources["pathBGDark"] as SolidColorBrush);
            }


            // After a handle drag, the page-position flag is cleared because the hole no longer
            // matches it. The handles, toolbar and canvas are then put back for the new size.
            if (isUserDragResize)
            {
                IsPagePointHasValue = false;
                isUserDragResize = false;
                //更改遮罩窗口大小
                ShowOrHidePointControl();
                RefreshTooBarPosion(drawRectEndPoint);
                //显示上面填充的颜色
                mainCanvas.Visibility = Visibility.Visible;
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
            }

        }

        /// <summary>
        /// While a polygon is being drawn, passes the pointer to the canvas for the segment from
        /// the last vertex. Otherwise, with the button held, it grows the new rectangle from its
        /// fixed Start to the pointer.
        /// </summary>
        private void MaskWindow_PreviewMouseMove1(object sender, MouseEventArgs e)
        {
            Point pointInCanvas = e.GetPosition(mainCanvas);
            if (mainCanvas.IsDrawNewPoint && this.UserOperate == UserDrawOpreateType.PolygonDrag)
            {
                mainCanvas.MouseMovePoint = pointInCanvas;
                mainCanvas.InvalidateVisual();
                return;
            }
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            if (visualObjectModel != null)
            {
                Point vectorStart = visualObjectModel.Start;
                Point nowPoint = e.GetPosition((Canvas)this.rootCanvas);
                // Positions outside 0 to drawRectEndPoint, measured in rootCanvas coordinates, are
                // ignored, and the rectangle keeps its last size.
                if (nowPoint.X < 0 || nowPoint.X > drawRectEndPoint.X || nowPoint.Y < 0 || nowPoint.Y >= drawRectEndPoint.Y)
                {
                    return;
                }
                // A move without the left button, or with an ink mode on, drops visualObjectModel.
                // Mouse up then neither keeps nor discards it.
                if (e.LeftButton == MouseButtonState.Pressed && mainCanvas.EditingMode == InkCanvasEditingMode.None)
                {
                    if (visualObjectModel == null)
                    {
                        visualObjectModel = UserPaintObjects.LastOrDefault();
                    }
                    if (visualObjectModel == null)
                    {
                        return;
                    }
                    visualObjectModel.End = new Point(pointInCanvas.X, pointInCanvas.Y);
                    visualObjectModel.End = visualObjectModel.End;
                    double tempLeft = (double)visualObjectModel.GetValue(InkCanvas.LeftProperty);
                    double tempTop = (double)visualObjectModel.GetValue(InkCanvas.TopProperty);
                    if (visualObjectModel != null)
                    {
                        // Size is the absolute difference and position is the minimum. Start (50,
                        // 40) with the pointer at (20, 70) gives 30x30 at (20, 40).
                        visualObjectModel.Width = Math.Abs(vectorStart.X - pointInCanvas.X);
                        visualObjectModel.Height = Math.Abs(vectorStart.Y - pointInCanvas.Y);
                        visualObjectModel.SetValue(InkCanvas.TopProperty, vectorStart.Y > pointInCanvas.Y ? pointInCanvas.Y : vectorStart.Y);
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, vectorStart.X > pointInCanvas.X ? pointInCanvas.X : vectorStart.X);
                    }
                }
                else
                {
                    visualObjectModel = null;
                }
            }
        }

        /// <summary>
        /// Window-level press handler. Polygon double clicks and point-set dismissals come first.
        /// In PolygonDrag mode each press inside the hole adds a vertex, and before any hole exists
        /// a press on the overlay starts the hole.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            if (ProcessPloygon(e))
            {
                return;
            }
            if (isSelected)
            {
                return;
            }

            // isClickInInkCanvas stops mainPath_MouseMove from moving the hole while the press
            // began on the canvas. Mouse up clears it.
            if (e.OriginalSource is LANTEVANInkCanvas)
            {
                isClickInInkCanvas = true;
            }

            Point point;
            try
            {
                point = e.GetPosition(mainCanvas);
                if (point.X > 0 && point.X < drawRect.Rect.Width && point.Y > 0 && point.Y < drawRect.Rect.Height)
                {
                    Point endPoint = new Point(point.X + 1, point.Y + 1);
                    visualObjectModel = null;
                    if (this.UserOperate == UserDrawOpreateType.PolygonDrag)
                    {
                        // IsDrawNewPoint turns on the segment from the last vertex to
                        // MouseMovePoint, which the move handler updates.
                        mainCanvas.IsDrawNewPoint = true;
                        // The first vertex creates the DataModel with a new "polygon_" ID and
                        // makes it the canvas's current model. Later presses add to it until
                        // ReStorePath clears it.
                        if (dataModel == null)
                        {
                            dataModel = new DataModel
                            {
                                ID = "polygon_" + Guid.NewGuid().ToString("N")
                            };
                            dataModel.Name = dataModel.ID;
                            mainCanvas.CurrentId = dataModel.ID;
                            mainCanvas.DataModels.Add(dataModel);
                            mainCanvas.MouseMovePoint = point;
                        }
                        // Each vertex is a draggable 10x10 DragPointControl centred on the press
                        // point by the -5 offsets. Click order in PointControls becomes the
                        // polygon's point order.
                        DragPointControl control = new DragPointControl();
                        DragControlDragBehavior controlDragBehavior = new DragControlDragBehavior();
                        Interaction.GetBehaviors(control).Add(controlDragBehavior);
                        control.Height = 10;
                        control.Width = 10;
                        control.ControlPoint = point;
                        control.SetValue(InkCanvas.LeftProperty, control.ControlPoint.X - 5);
                        control.SetValue(InkCanvas.TopProperty, control.ControlPoint.Y - 5);
                        control.ID = dataModel.ID;
                        this.mainCanvas.Children.Add(control);
                        dataModel.PointControls.Add(control);
                        this.mainCanvas.InvalidateVisual();
                    }
                }
            }
            catch
            {

            }
            // Recorded on every press, as the starting point for moving the hole.
            Point dragPoint = e.GetPosition((Canvas)this.rootCanvas);
            vectorDragStart = new Vector(dragPoint.X, dragPoint.Y);
            // A Path source means the press hit the darkened overlay. The hole starts as an empty
            // rectangle there, and UserClickLeftButton grows it.
            if (!isDrawRectCompleted && e.Source is Path)
            {
                isBeginSelectRect = true;
                drawRectStartPoint = e.GetPosition(mainCanvas);
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectStartPoint);
            }
        }

        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        #region 常规工具条操作及控化

        /// <summary>
        /// Takes the clicked swatch's background as fill and stroke. The first selected object
        /// found is recoloured with a history entry, and the canvas drawing attributes follow the
        /// new colour.
        /// </summary>
        private void color1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            if (sender is Border)
            {
                Border border = sender as Border;

                maskProViewModel.SelectedColor = border.Background as SolidColorBrush;
                maskProViewModel.StrokeBrush = maskProViewModel.SelectedColor;
                foreach (GraphicsObject visual in UserPaintObjects.Where(vv => vv.IsUserSelected))
                {
                    visual.AddHistory(); visual.UserHistoryOperate = UserHistoryOperateEnum.ChangeColor;
                    visual.Brush = maskProViewModel.SelectedColor;
                    // IsShowRect objects get 0.7 opacity and the others 0.95, the same values used
                    // when they are created.
                    visual.Opacity = visual.IsShowRect ? 0.7 : 0.95;
                    if (visual.Content is Shape)
                    {
                        Shape shape = visual.Content as Shape;
                        shape.Fill = maskProViewModel.SelectedColor;
                        shape.Stroke = maskProViewModel.StrokeBrush;
                    }
                    break;
                }
                SetDrawingAttributes();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the screen colour picker seeded with the current colour, or with white if that is
        /// not a solid brush. On OK it sets fill and stroke and recolours the last selected object,
        /// if it has a brush.
        /// </summary>
        private void btn_color_Click(object sender, RoutedEventArgs e)
        {
            string color = string.Empty;
            SolidColorBrush brush = maskProViewModel.SelectedColor as SolidColorBrush;
            if (brush == null)
            {
                brush = new SolidColorBrush(Colors.White);
            }

            // Color.ToString gives the #AARRGGBB form, which ColorConverter parses back below.
            color = brush.Color.ToString();
            if (string.IsNullOrEmpty(color))
            {
                color = (maskProViewModel.SelectedColor as SolidColorBrush).Color.ToString();
            }
            ScreenColorPickerDialog dialog = new ScreenColorPickerDialog();
            dialog.SelectedColor = (Color)ColorConverter.ConvertFromString(color);

            // Cancelling the dialog changes nothing.
            if (dialog.ShowDialog() != true)
                return;
            maskProViewModel.SelectedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(dialog.SelectedColorHex));
            maskProViewModel.StrokeBrush = maskProViewModel.SelectedColor;
            GraphicsObject visual = UserPaintObjects.LastOrDefault(m => m != null && m.IsUserSelected);
            if (visual == null || visual.Brush == null)
            {
                return;
            }


            if (visual != null)
            {
                visual.AddHistory();
                visual.Brush = maskProViewModel.SelectedColor;
                visual.Opacity = visual.IsShowRect ? 0.7 : 0.95;
                if (visual.Content is Shape)
                {
                    Shape shape = visual.Content as Shape;
                    shape.Fill = maskProViewModel.SelectedColor;
                    shape.Stroke = maskProViewModel.StrokeBrush;
                }
            }

        }

        /// <summary>
        /// Switches to numbered rectangles, restores the colour saved by btn_MoHu2_Click if there
        /// is one, and logs a tracking event.
        /// </summary>
        private void btn_MoHu_Click(object sender, RoutedEventArgs e)
        {

            isClearBg = false;
            if (tempBrush != null)
            {
                maskProViewModel.SelectedColor = tempBrush;
                maskProViewModel.StrokeBrush = maskProViewModel.SelectedColor;
            }
            SetModel(isPDFDrag: false, isRectDrag: false, Cursors.Arrow, UserDrawOpreateType.DrawRect);

            //打开马赛克
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx210019",
                Passive = "",
                FromPos = "MaskProWindowNew.btn_MoHu_Click"
            });
        }

        /// <summary>
        /// Switches to polygon drawing: clicks add vertices, and a double click commits the shape.
        /// </summary>
        private void btn_DrawPolygon_Click(object sender, RoutedEventArgs e)
        {
            isClearBg = false;
            SetModel(isPDFDrag: false, isRectDrag: false, Cursors.Arrow, UserDrawOpreateType.PolygonDrag);
            //打开多边形遮罩
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx210019",
                Passive = "",
                FromPos = "MaskProWindowNew.btn_DrawPolygon_Click"
            });
        }

        /// <summary>
        /// Switches the operation type to InputText with an arrow cursor.
        /// </summary>
        private void btn_Text_Click(object sender, RoutedEventArgs e)
        {
            SetModel(isPDFDrag: false, isRectDrag: false, cursor: Cursors.Arrow, opreateType: UserDrawOpreateType.InputText);
        }

        /// <summary>
        /// Undo. It commits open polygons, then pops the newest ID. Stroke markers are simply
        /// dropped. For an object ID, the newest matching object runs RevertAction; if that returns
        /// false, the object leaves the list, the canvas and its handler wiring.
        /// </summary>
        private void btn_Revert_Click(object sender, RoutedEventArgs e)
        {
            ReStorePath();
            optionBorder.Visibility = Visibility.Collapsed;
            if (HistoryList.Count == 0)
            {
                return;
            }
            // With loaded items, undo stops at their count. For example, 3 loaded plus 2 drawn
            // allows exactly two undos.
            if (baseObjectCount > 0 && HistoryList.Count == baseObjectCount)
            {
                return;
            }
            //撤销
            string id = HistoryList.LastOrDefault();
            HistoryList.RemoveAt(HistoryList.Count - 1);
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            //撤销具体某一些操作
            switch (id)
            {
                case "RemoveStroke":
                case "AddStroke":
                    break;
                default:
                    GraphicsObject visual = UserPaintObjects.Where(v => v.ID == id).LastOrDefault();
                    if (visual == null)
                    {
                        return;
                    }
                    if (!visual.RevertAction())
                    {
                        RemoveItemHandler(visual);
                        UserPaintObjects.Remove(visual);
                        mainCanvas.Children.Remove(visual);
                    }
                    break;
            }

        }

        /// <summary>
        /// Zoom request, honoured once. The handles hide, the cover shows, and
        /// WhenUserClickZoomInHandler gets the hole's screen corners. A pool task then waits on
        /// IsScalCompleted before MoveCenterHandler runs on the UI thread.
        /// </summary>
        private void btn_Scale_Click(object sender, RoutedEventArgs e)
        {
            optionBorder.Visibility = Visibility.Collapsed;
            if (this.isScaled)
            {
                return;
            }
            ReStorePath();
            this.isScaled = true;


            // Keeps the current operation and editing mode, but leaves any drag mode and clears
            // selection.
            SetModel(false, false, Cursors.Arrow, UserOperate, userEditingMode);
            ShowOrHidePointControl(Visibility.Collapsed);
            coverUc.Visibility = Visibility.Visible;
            IsScalCompleted = false;
            // Queued, so the handler runs after this click handler has returned.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Point start = rootCanvas.PointToScreen(this.drawRectStartPoint);
                Point end = rootCanvas.PointToScreen(this.drawRectEndPoint);
                this.WhenUserClickZoomInHandler?.Invoke(this, new FullScreenEventArgs(start, end));
            })
            );
            this.isScaleOperate = true;
            //等待放大全部完成
            Task.Factory.StartNew(() =>
            {
                // There is no timeout: the continuation runs only after CallLastStep or ScaleMask
                // has set the flag.
                while (!IsScalCompleted)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }).ContinueWith(t =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //遮罩窗口调整大小重绘自身，保证遮罩框的准确性
                    isScaleOperate = false;
                    MoveCenterHandler?.Invoke(this, this.drawRectStartPoint, this.drawRectEndPoint);
                }), DispatcherPriority.Render);
            });
        }

        /// <summary>
        /// Clears the hole, canvas and objects. It then raises DialogClosed if anything is
        /// subscribed, and otherwise closes the window.
        /// </summary>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            ShowOrHidePointControl(Visibility.Collapsed);
            mainCanvas.Visibility = Visibility.Hidden;
            mainPath.Data = oriRectGeometry;
            UserPaintObjects.Clear();
            if (DialogClosed != null)
                DialogClosed(this, EventArgs.Empty);
            else
                Close();
        }

        /// <summary>
        /// The button's Tag holds "1" or "0". Each click switches the overlay between the
        /// pathBGDark and pathBGNormal brushes and swaps the icon glyph.
        /// </summary>
        private void btn_LightControl_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                Button button = sender as Button;
                string tag = button.Tag.ToString();
                if (tag == "1")
                {
                    mainPath.Fill = (this.Resources["pathBGDark"] as SolidColorBrush);
                    button.Tag = "0";
                    button.Content = "\uE615";
                }
                else if (tag == "0")
                {
                    mainPath.Fill = (this.Resources["pathBGNormal"] as SolidColorBrush);
                    button.Tag = "1";
                    button.Content = "\uE6E4";
                }
            }
        }

        /// <summary>
        /// Switches to moving the hole by dragging.
        /// </summary>
        private void btn_DragMove_Click(object sender, RoutedEventArgs e)
        {
            SetModel(isPDFDrag: false, isRectDrag: true);
            e.Handled = true;
        }

        /// <summary>
        /// Switches to document-drag mode. e can be null because HandlePlayerCommand calls this
        /// directly.
        /// </summary>
        private void btn_DragPdfMove_Click(object sender, RoutedEventArgs e)
        {
            optionBorder.Visibility = Visibility.Collapsed;
            SetModel(isPDFDrag: true, isRectDrag: false);
            if (e != null)
            {
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// A press on the dark overlay, once a hole exists, switches to moving the hole.
        /// </summary>
        private void mainPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            if (!isDrawRectCompleted)
            {
                return;
            }
            SetModel(false, true);
            e.Handled = true;
        }

        /// <summary>
        /// Moves the hole by the pointer step. Any step that would put either corner outside the
        /// document corners in screen space is rejected. Drawn objects shift the opposite way
        /// inside the canvas, so they stay where they are on screen.
        /// </summary>
        private void mainPath_MouseMove(object sender, MouseEventArgs e)
        {
            if (maskProViewModel.IsShowMode)
            {
                return;
            }
            //鼠标按下并且是选框拖动形式
            if (isUserDragMoveRect && e.LeftButton == MouseButtonState.Pressed)
            {
                if (isClickInInkCanvas)
                {
                    return;
                }
                IsPagePointHasValue = false;
                Point dragPoint = e.GetPosition(rootCanvas);

                Vector dragMouseVector = new Vector(dragPoint.X, dragPoint.Y);

                // deltaMove is previous minus current, so a pointer move of +10 in x gives -10.
                // Subtracting it moves the corners by +10.
                Vector deltaMove = Vector.Subtract(vectorDragStart, dragMouseVector);
                vectorDragStart = dragMouseVector;

                if (!maskProViewModel.IsShowMode)
                {
                    Point drawRectStartPointNow = new Point(this.drawRectStartPoint.X - deltaMove.X, this.DrawRectStartPoint.Y - deltaMove.Y);

                    drawRectStartPointNow = rootCanvas.PointToScreen(drawRectStartPointNow);

                    Point drawRectEndPointNow = new Point(this.drawRectEndPoint.X - deltaMove.X, this.drawRectEndPoint.Y - deltaMove.Y);

                    drawRectEndPointNow = rootCanvas.PointToScreen(drawRectEndPointNow);

                    //左顶点位置越界
                    if (drawRectStartPointNow.X < PDFLeftScreenCornerPoint.X || drawRectStartPointNow.Y < PDFLeftScreenCornerPoint.Y
                        || drawRectStartPointNow.X > this.PDFRightScreenCornerPoint.X || drawRectStartPointNow.Y > this.PDFRightScreenCornerPoint.Y)
                    {
                        // A rejected step has already replaced vectorDragStart, so that part of
                        // the motion is not applied later.
                        return;
                    }
                    //右下角位置越界
                    if (drawRectEndPointNow.X < this.PDFLeftScreenCornerPoint.X || drawRectEndPointNow.Y < PDFLeftScreenCornerPoint.Y
                        || drawRectEndPointNow.X > this.PDFRightScreenCornerPoint.X || drawRectEndPointNow.Y > this.PDFRightScreenCornerPoint.Y)
                    {
                        return;
                    }
                }


                drawRectStartPoint.X = drawRectStartPoint.X - deltaMove.X;
                drawRectStartPoint.Y = drawRectStartPoint.Y - deltaMove.Y;
                drawRectEndPoint.X = drawRectEndPoint.X - deltaMove.X;
                drawRectEndPoint.Y = drawRectEndPoint.Y - deltaMove.Y;

                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);

                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;

                // Objects in Move mode and removed objects are skipped.
                foreach (GraphicsObject j in UserPaintObjects)
                {
                    if (j.UserOperate == UserDrawOpreateType.Move)
                    {
                        continue;
                    }
                    if (j.IsRemoved)
                    {
                        continue;
                    }
                    double tempLeft = (double)j.GetValue(InkCanvas.LeftProperty);
                    double tempTop = (double)j.GetValue(InkCanvas.TopProperty);

                    // Adding deltaMove cancels the canvas shift. If the hole moves +10, an item at
                    // Left 50 goes to 40, so its screen position is unchanged.
                    j.Start = new Point(tempLeft + deltaMove.X, tempTop + deltaMove.Y);
                    j.End = new Point(tempLeft + j.ActualWidth + deltaMove.X, tempTop + j.ActualHeight + deltaMove.Y);


                    j.SetValue(InkCanvas.TopProperty, j.Start.Y);
                    j.SetValue(InkCanvas.LeftProperty, j.Start.X);
                }

                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
            }
        }

        /// <summary>
        /// Plain selection mode with an arrow cursor and no drawing operation.
        /// </summary>
        private void btn_SelectMode_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow);
        }

        /// <summary>
        /// A static lock, so the order swaps of every window in the process share it.
        /// </summary>
        private static object orderLocker = new object();
        /// <summary>
        /// Moves the selected numbered object one place earlier by swapping Order with the live
        /// object one below. For example, 3 swaps with 2. Nothing happens at order 1 or when no
        /// such neighbour exists. TargetId and a history entry are recorded before the swap.
        /// </summary>
        private void btn_orderFont_Click(object sender, RoutedEventArgs e)
        {
            lock (orderLocker)
            {
                e.Handled = true;
                GraphicsObject selectObj = UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
                if (selectObj == null || selectObj.Order == 1)
                {
                    return;
                }

                GraphicsObject nextItem = UserPaintObjects.Where(v => v.Order == (selectObj.Order - 1) && !v.IsRemoved).FirstOrDefault();
                if (nextItem == null)
                {
                    return;
                }

                selectObj.TargetId = nextItem.ID;
                selectObj.AddHistory();
                int i = selectObj.Order;
                selectObj.Order = nextItem.Order;
                nextItem.Order = i;
            }


        }

        /// <summary>
        /// Moves the selected object one place later by swapping Order with the live object at
        /// Order + 1. Nothing happens when that object does not exist.
        /// </summary>
        private void btn_orderBack_Click(object sender, RoutedEventArgs e)
        {
            lock (orderLocker)
            {
                e.Handled = true;
                GraphicsObject selectObj = null;
                selectObj = UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
                if (selectObj == null)
                {
                    return;
                }
                //选中比它再后面的图层
                GraphicsObject nextItem = UserPaintObjects.Where(v => v.Order == (selectObj.Order + 1) && !v.IsRemoved).FirstOrDefault();
                if (nextItem == null)
                {
                    return;
                }

                //记录目标ID和源Id 用于撤销具体位置
                selectObj.TargetId = nextItem.ID;
                selectObj.AddHistory();
                int i = selectObj.Order;
                selectObj.Order = nextItem.Order;
                nextItem.Order = i;
            }
        }

        /// <summary>
        /// Finishes a zoom from the host's side. It releases the wait in btn_Scale_Click, removes
        /// the cover, and shows the handles outside show mode.
        /// </summary>
        public void CallLastStep()
        {
            IsScalCompleted = true;
            coverUc.Visibility = Visibility.Collapsed;
            if (!maskProViewModel.IsShowMode)
            {
                ShowOrHidePointControl();
            }
            this.mainCanvas.InvalidateVisual();
        }

        #region 方法操作

        /// <summary>
        /// Hides the handles through opacity rather than Visibility, so they stay in the tree and
        /// in layout. Any argument other than Visible gives opacity 0.
        /// </summary>
        public void ShowOrHidePointControl(Visibility visibility = Visibility.Visible)
        {
            if (pointControlLeftTop == null || pointControlTop == null || pointControlRightTop == null || pointControlRight == null || pointControlBottomRight == null || pointControlBottom == null || pointControlBottomLeft == null || pointControlLeft == null)
            {

                return;
            }

            pointControlLeft.Opacity = pointControlBottomLeft.Opacity = pointControlBottom.Opacity = pointControlBottomRight.Opacity = pointControlRight.Opacity = pointControlRightTop.Opacity = pointControlTop.Opacity = pointControlLeftTop.Opacity = visibility == Visibility.Visible ? 1 : 0;
        }

        /// <summary>
        /// Builds the scale-and-offset matrix that maps source onto target. Source (0, 0, 100, 50)
        /// and target (10, 20, 200, 100) give scale 2, 2 and offset 10, 20. A zero-sized source
        /// divides by zero and gives an infinite scale.
        /// </summary>
        private static Matrix MapRectToRect(Rect target, Rect source)
        {
            // Scale
            var xScale = target.Width / source.Width;
            var xOffset = target.Left - (xScale * source.Left);

            var yScale = target.Height / source.Height;
            var yOffset = target.Top - (yScale * source.Top);

            return new Matrix(xScale, 0, 0, yScale, xOffset, yOffset);
        }
        /// <summary>
        /// Maps every ink stroke from previousRect to newRect, scrolls the canvas to newRect, and
        /// turns ink editing off.
        /// </summary>
        public void MoveSelection(Rect previousRect, Rect newRect)
        {
            var matrix = MapRectToRect(newRect, previousRect);
            if (mainCanvas.Strokes.Count > 0)
            {
                TransformStrokes(mainCanvas.Strokes, matrix);
            }
            mainCanvas.BringIntoView(newRect);
            mainCanvas.EditingMode = InkCanvasEditingMode.None;
        }
        internal void TransformStrokes(StrokeCollection strokes, Matrix matrix)
        {
            // false leaves the stylus tip shape untransformed.
            strokes.Transform(matrix, false);
        }

        /// <summary>
        /// The central mode switch. It commits polygons and clears selection, then enters document
        /// drag, hole move, or plain drawing and selection with the given cursor. Every branch
        /// stores the editing mode and operation type, and the final type is remembered in
        /// tempDrawOperateType.
        /// </summary>
        private void SetModel(bool isPDFDrag, bool isRectDrag, Cursor cursor = null, UserDrawOpreateType opreateType = UserDrawOpreateType.None, InkCanvasEditingMode editingMode = InkCanvasEditingMode.None)
        {
            ReStorePath();
            isSelected = false;
            // Only items with IsSelected are touched here; an item with only IsUserSelected set
            // keeps it.
            foreach (GraphicsObject item in UserPaintObjects.Where(v => v.IsSelected))
            {
                item.IsSelected = false;
                item.IsUserSelected = false;
            }
            if (isPDFDrag)
            {
                UserDragPdfMove?.Invoke(true);

                isUserDragMoveRect = false;
                isUserDragPDFMoveRect = true;
                mainCanvas.Cursor = System.Windows.Input.Cursors.Hand;
                mainCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                rootCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                // In document-drag mode the canvas ignores hits, so presses go through to what
                // lies beneath.
                mainCanvas.IsHitTestVisible = false;
                userEditingMode = editingMode;
                mainCanvas.EditingMode = editingMode;
                UserOperate = opreateType;
            }
            else
                if (isRectDrag)
            {
                UserDragPdfMove?.Invoke(false);
                isUserDragPDFMoveRect = false;
                isUserDragMoveRect = true;
                mainCanvas.Cursor = System.Windows.Input.Cursors.SizeAll;
                mainCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                rootCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                mainCanvas.IsHitTestVisible = true;
                userEditingMode = editingMode;
                mainCanvas.EditingMode = editingMode;
                UserOperate = opreateType;
            }
            else
            {
                UserDragPdfMove?.Invoke(false);
                isUserDragPDFMoveRect = false;
                isUserDragMoveRect = false;
                mainCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                rootCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                mainCanvas.IsHitTestVisible = true;
                mainCanvas.ForceCursor = true;
                mainCanvas.Cursor = cursor == null ? System.Windows.Input.Cursors.Hand : cursor;
                userEditingMode = editingMode;
                mainCanvas.EditingMode = editingMode;
                UserOperate = opreateType;
            }
            tempDrawOperateType = UserOperate;
        }


        //设置标注属性工具
        private void SetDrawingAttributes()
        {
            // Copies line width and colour into the canvas's default drawing attributes, parsing
            // the colour from the brush's string form.
            tempDa = mainCanvas.DefaultDrawingAttributes;
            tempDa.Width = maskProViewModel.LineWidth;
            tempDa.Height = maskProViewModel.LineWidth;
            tempDa.Color = (Color)ColorConverter.ConvertFromString(maskProViewModel.SelectedColor.ToString());
            mainCanvas.DefaultDrawingAttributes = tempDa;
        }

        /// <summary>
        /// Sets 30x30 drawing attributes in the current colour and adds the mohuGuid property once.
        /// </summary>
        private void SetMohuDrawingAttributes()
        {
            mohuDrawingAttributes = null;
            mohuDrawingAttributes = mainCanvas.DefaultDrawingAttributes;
            mohuDrawingAttributes.Width = 30;
            mohuDrawingAttributes.Height = 30;
            if (!mohuDrawingAttributes.ContainsPropertyData(mohuGuid))
            {
                mohuDrawingAttributes.AddPropertyData(mohuGuid, "mohuEffect");
            }
            mohuDrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(maskProViewModel.SelectedColor.ToString());


            mainCanvas.DefaultDrawingAttributes = mohuDrawingAttributes;
        }

        /// <summary>
        /// Computes the box's four corners and four edge midpoints. (100, 50) to (300, 150) puts
        /// the top middle at (200, 50) and the right middle at (300, 100). isUpdate false creates
        /// handles, true moves the existing ones.
        /// </summary>
        private void AddOrUpdateDragPointControls(double minx, double miny, double maxx, double maxy, bool isUpdate = true)
        {
            Point pLeftTop = new Point(minx, miny);
            Point pTopMiddle = new Point(minx + (maxx - minx) / 2, miny);
            Point pRightTop = new Point(maxx, miny);
            Point pRightMiddle = new Point(maxx, miny + (maxy - miny) / 2);
            Point pRightBottom = new Point(maxx, maxy);
            Point pBottomMiddle = new Point(minx + (maxx - minx) / 2, maxy);
            Point pLeftBottom = new Point(minx, maxy);
            Point pLeftMiddle = new Point(minx, miny + (maxy - miny) / 2);
            if (!isUpdate)
            {
                AddPC(pLeftTop, PointControlPosionEnum.LeftTopCorner);

                AddPC(pTopMiddle, PointControlPosionEnum.TopMiddle);

                AddPC(pRightTop, PointControlPosionEnum.RightTopCorner);

                AddPC(pRightMiddle, PointControlPosionEnum.RightMiddle);

                AddPC(pRightBottom, PointControlPosionEnum.RightBottomCorner);

                AddPC(pBottomMiddle, PointControlPosionEnum.BottomMiddle);

                AddPC(pLeftBottom, PointControlPosionEnum.LeftBottomCorner);

                AddPC(pLeftMiddle, PointControlPosionEnum.LeftMiddle);
            }
            else
            {
                UpdatePC(pointControlLeftTop, pLeftTop, PointControlPosionEnum.LeftTopCorner);
                UpdatePC(pointControlTop, pTopMiddle, PointControlPosionEnum.TopMiddle);
                UpdatePC(pointControlRightTop, pRightTop, PointControlPosionEnum.RightTopCorner);
                UpdatePC(pointControlRight, pRightMiddle, PointControlPosionEnum.RightMiddle);
                UpdatePC(pointControlBottomRight, pRightBottom, PointControlPosionEnum.RightBottomCorner);
                UpdatePC(pointControlBottom, pBottomMiddle, PointControlPosionEnum.BottomMiddle);
                UpdatePC(pointControlBottomLeft, pLeftBottom, PointControlPosionEnum.LeftBottomCorner);
                UpdatePC(pointControlLeft, pLeftMiddle, PointControlPosionEnum.LeftMiddle);
            }

        }

        //添加改变遮罩窗口大小用到的DragControl
        private void AddPC(Point point, PointControlPosionEnum posionTypee)
        {

            // Each handle is 10x10 and centred on its point by the -5 offsets. It sits on
            // rootCanvas at ZIndex 999999 and is stored in the field for its position, where
            // UpdatePC and ShowOrHidePointControl reach it.
            PointControl control = new PointControl();
            control.SetValue(Panel.ZIndexProperty, 999999);
            ControlDragBehavior controlDragBehavior = new ControlDragBehavior();
            Interaction.GetBehaviors(control).Add(controlDragBehavior);
            control.Height = 10;
            control.Width = 10;
            control.ControlPoint = point;
            control.PosionType = posionTypee;
            control.SetValue(Canvas.LeftProperty, control.ControlPoint.X - 5);
            control.SetValue(Canvas.TopProperty, control.ControlPoint.Y - 5);
            this.rootCanvas.Children.Add(control);
            switch (posionTypee)
            {
                case PointControlPosionEnum.LeftTopCorner:
                    pointControlLeftTop = control;
                    break;
                case PointControlPosionEnum.TopMiddle:
                    pointControlTop = control;
                    break;
                case PointControlPosionEnum.RightTopCorner:
                    pointControlRightTop = control;
                    break;
                case PointControlPosionEnum.RightMiddle:
                    pointControlRight = control;
                    break;
                case PointControlPosionEnum.RightBottomCorner:
                    pointControlBottomRight = control;
                    break;
                case PointControlPosionEnum.BottomMiddle:
                    pointControlBottom = control;
                    break;
                case PointControlPosionEnum.LeftBottomCorner:
                    pointControlBottomLeft = control;
                    break;
                case PointControlPosionEnum.LeftMiddle:
                    pointControlLeft = control;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves one handle to a new centre. A handle that does not exist yet is skipped, and any
        /// exception is swallowed.
        /// </summary>
        private void UpdatePC(PointControl pointControl, Point point, PointControlPosionEnum posionTypee)
        {
            try
            {
                if (pointControl == null)
                {
                    return;
                }
                pointControl.ControlPoint = point;
                pointControl.PosionType = posionTypee;
                pointControl.SetValue(Canvas.LeftProperty, pointControl.ControlPoint.X - 5);
                pointControl.SetValue(Canvas.TopProperty, pointControl.ControlPoint.Y - 5);
            }
            catch
            {

            }
        }

        //刷新工具条的坐标值
        private void RefreshTooBarPosion(Point point)
        {
            // The toolbar goes 5 below the hole's lower edge; within 50 of the work-area bottom it
            // is pinned 65 above it. Horizontally, a hole bottom at 400 and right edge at 800 with
            // a 300-wide toolbar give Top 405 and Left 500.
            if (Math.Max(this.drawRectEndPoint.Y, this.drawRectStartPoint.Y) + 50 >= SystemParameters.WorkArea.Height)
            {
                this.toolBar.SetValue(Canvas.TopProperty, SystemParameters.WorkArea.Height - 30 - 35);
            }
            else
            {
                this.toolBar.SetValue(Canvas.TopProperty, Math.Max(this.drawRectEndPoint.Y, this.drawRectStartPoint.Y) + 5);
            }
            double left = Math.Max(drawRectEndPoint.X, drawRectStartPoint.X);

            // If the toolbar would pass the left edge it goes to x = 30. If the right edge is off
            // the work area, it hugs the work area's right side.
            if (left - toolBar.ActualWidth <= 0)
            {
                left = 30;
            }
            else if (left >= SystemParameters.WorkArea.Width)
            {
                left = SystemParameters.WorkArea.Width - toolBar.ActualWidth;
            }
            else
            {
                left = left - toolBar.ActualWidth;
            }

            this.toolBar.SetValue(Canvas.LeftProperty, left);
        }

        /// <summary>
        /// Returns a single segment from startPt to endPt, open but marked as filled.
        /// </summary>
        public StreamGeometry DrawLine(Point startPt, Point endPt, bool isSpotLine = false)
        {
            StreamGeometry geometry = new StreamGeometry();
            geometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(startPt, true /* is filled */, false /* is closed */);
                context.LineTo(endPt, true /* is stroked */, true /* is smoothed */);
            }

            return geometry;
        }
        #endregion

        #region 幻灯片控制条相关操作
        //设置一些鼠标移动松手点击事件
        private void AddItemHandler(GraphicsObject model)
        {
            // Wires hover, selection, order restore, history and drag-complete handlers.
            // RemoveItemHandler detaches exactly these. IniData attaches them only outside show
            // mode, so objects shown in show mode react to no mouse input.
            if (model == null)
            {
                return;
            }
            //添加鼠标交互事件
            model.MouseEnter += RectangleBlock_MouseEnter;
            model.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
            model.MouseLeave += VisualObject_MouseLeave;
            //索引改变时的处理
            model.RestoreTargetVisualOrderHandler += RestoreTargetVisual;
            //添加历史
            model.WhenAddHistoryHandler += AddHistory;
            //拖动后处理
            model.WhenDragCompletedHandler += UpdatePosition;
        }

        /// <summary>
        /// After an object has been dragged, refreshes the stored vertex screen positions of the
        /// newest live object with that ID. Only polygons are affected.
        /// </summary>
        private void UpdatePosition(string id)
        {
            GraphicsObject model = UserPaintObjects.LastOrDefault(m => m.ID == id && !m.IsRemoved);
            if (model == null)
            {
                return;
            }
            UpdatePolygonData(model);
        }

        /// <summary>
        /// The exact reverse of AddItemHandler. It is used when undo deletes an object outright.
        /// </summary>
        private void RemoveItemHandler(GraphicsObject model)
        {
            if (model == null)
            {
                return;
            }
            //移除鼠标交互事件
            model.MouseEnter -= RectangleBlock_MouseEnter;
            model.MouseLeftButtonDown -= VisualObject_MouseLeftButtonDown;
            model.MouseLeave -= VisualObject_MouseLeave;
            //索引改变时的处理
            model.RestoreTargetVisualOrderHandler -= RestoreTargetVisual;
            //添加历史
            model.WhenAddHistoryHandler -= AddHistory;
            //拖动后处理
            model.WhenDragCompletedHandler -= UpdatePosition;
        }

        /// <summary>
        /// Pushes an ID raised by an object onto the undo stack.
        /// </summary>
        private void AddHistory(string id)
        {
            HistoryList.Add(id);
        }

        /// <summary>
        /// Rebuilds PagePoint from the path's vertices in screen coordinates. Page data carries
        /// over only from an entry at the same index with exactly the same screen position. After a
        /// drag every position changes, so all page data is dropped.
        /// </summary>
        private void UpdatePolygonData(GraphicsObject model)
        {
            if (model == null)
            {
                return;
            }
            if (model.UserOperate != UserDrawOpreateType.PolygonDrag && model.OriUserOperate != UserDrawOpreateType.PolygonDrag)
            {
                return;
            }
            List<Point> points = mainCanvas.GetPointsFromString(model.PathGeometryData);
            double tempLeft = (double)model.GetValue(InkCanvas.LeftProperty);
            double tempTop = (double)model.GetValue(InkCanvas.TopProperty);
            List<PolygonPointModel> tempPolygonPointModels = new List<PolygonPointModel>();
            foreach (var item in points)
            {
                Point tempPoint = model.PointToScreen(item);
                PolygonPointModel tempModel = new PolygonPointModel();

                tempModel.PointX = tempPoint.X;
                tempModel.PointY = tempPoint.Y;
                PolygonPointModel tempPolygon= model.PagePoint.Where(a => a.PointX == tempPoint.X && a.PointY == tempPoint.Y).FirstOrDefault();
                if (tempPolygon != null)
                {
                    if (model.PagePoint.IndexOf(tempPolygon) == points.IndexOf(item))
                    {
                        tempModel.IsPagePointHasValue = tempPolygon.IsPagePointHasValue;
                        tempModel.PagePointX = tempPolygon.PagePointX;
                        tempModel.PagePointY = tempPolygon.PagePointY;
                        tempModel.CurrentPageIndex = tempPolygon.CurrentPageIndex;
                    }
                }
                tempPolygonPointModels.Add(tempModel);
            }
            model.PagePoint= tempPolygonPointModels;
        }
        //删除序号时的处理
        private void ResetOrder(int order,bool isRemove=true)
        {
            // With isRemove, each live numbered object with Order at or above the given one moves
            // down one, and the already-flagged removed object is skipped. Without isRemove, every
            // live numbered object moves up one. An order of 0 or less changes nothing.
            if (order > 0) //有数值
            {
                int j = 0;
                foreach (var item in this.UserPaintObjects)
                {
                    if (item.IsShowRect && !item.IsRemoved )
                    {
                        if (isRemove)
                        {
                            if (item.Order < order)
                            {
                                j++;
                                continue;
                            }
                            else
                            {
                                item.Order = item.Order - 1;
                                j++;
                            }
                        }
                        else
                        {
                            item.Order = item.Order + 1;
                            j++;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Called by an object whose order is restored. With isSelf it makes room: for live 1, 2
        /// (Y), 3 and X restored to 2, X keeps 2, Y becomes 3 and the old 3 becomes 4. Otherwise
        /// only the newest object with that ID takes sort.
        /// </summary>
        private void RestoreTargetVisual(string id, int sort,bool isSelf)
        {
            if (isSelf)
            {
                int j = 0;
                foreach (var item in this.UserPaintObjects)
                {
                    if (item.IsShowRect && !item.IsRemoved)
                    {
                        if (item.Order < sort)
                        {
                            j++;
                            continue;
                        }
                        else if (item.Order == sort && id == item.ID)
                        {
                            item.Order = sort;
                            j++;
                        }
                        else if (item.Order == sort && id != item.ID)
                        {
                            item.Order = sort + 1;
                            j++;
                        }
                        else
                        {
                            item.Order = item.Order + 1;
                            j++;
                        }
                    }
                }
            }
            else
            {
                var model = UserPaintObjects.Where(v => v.ID == id).LastOrDefault();
                if (model == null)
                {
                    return;
                }
                else
                {
                    model.Order = sort;
                }
            }
        }
        /// <summary>
        /// A static lock shared by the commit and edit paths for polygons.
        /// </summary>
        private static object PolygonLocker = new object();
        /// <summary>
        /// Commits every open point set on the canvas as a polygon object, then clears the sets,
        /// the current polygon, and both the drawing mode and the new-point state. Many handlers
        /// call it first so half-edited polygons are settled before they act.
        /// </summary>
        private void ReStorePath()
        {
            lock (PolygonLocker)
            {
                if (mainCanvas.DataModels.Count > 0)
                {
                    //绘制不规则多边形
                    foreach (DataModel model in mainCanvas.DataModels)
                    {
                        AddIrregularPolygon(model);
                    }
                    mainCanvas.DataModels.Clear();
                    mainCanvas.CurrentId = "";
                    dataModel = null;
                    mainCanvas.InvalidateVisual();
                    UserOperate = UserDrawOpreateType.None;
                    mainCanvas.IsDrawNewPoint = false;
                }
            }

        }
        //绘制不规则的多边形
        private void AddIrregularPolygon(DataModel dataModel)
        {
            // Creates or refreshes the polygon object for a point set. A live numbered object with
            // the same ID, as left by ShowAsPointControl, is shown again and reused. Otherwise a
            // new object is added with the next Order and pushed onto the undo stack.
            if (dataModel == null)
            {
                return;
            }
            GraphicsObject gObject = UserPaintObjects.LastOrDefault(m => m.ID == dataModel.ID && !m.IsRemoved && m.IsShowRect);
            Path path = null;
            if (gObject == null)
            {
                // The order is the live numbered count plus one, or the count itself when
                // isClearBg is set.
                int orderMax = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved).Count();
                if (!isClearBg)
                {
                    orderMax += 1;
                }
                gObject = new GraphicsObject();
                gObject.RenderTransform = new RotateTransform();
                gObject.IsEditable = true;
                path = new Path();
                path.Name = dataModel.Name;
                gObject.ID = dataModel.ID;
                UserPaintObjects.Add(gObject);
                HistoryList.Add(gObject.ID);
                gObject.Order = orderMax;
                gObject.UserOperate = UserDrawOpreateType.PolygonDrag;
                gObject.UserHistoryOperate = UserHistoryOperateEnum.Add;
                gObject.Brush = maskProViewModel.SelectedColor;
                gObject.StrokeBrush = maskProViewModel.StrokeBrush;
                gObject.LineWidth = maskProViewModel.LineWidth;
            
                gObject.Content = path;
                AddItemHandler(gObject);
            }
            else
            {
                gObject.Visibility = Visibility.Visible;
                path = gObject.Content as Path;
            }
            gObject.IsShowResizeControl = false;
            path.IsHitTestVisible = false;
            double startX, startY, endX;
            startX = startY = endX = 0;
            // The vertices' bounding box sets the object's position and size. Min and Max throw on
            // a point set with no vertices.
            startX = dataModel.PointControls.Min(p => p.ControlPoint.X);
            startY = dataModel.PointControls.Min(p => p.ControlPoint.Y);
            double endY = dataModel.PointControls.Max(p => p.ControlPoint.Y);
            endX = dataModel.PointControls.Max(p => p.ControlPoint.X);
            gObject.Start = new Point(startX, startY);
            gObject.End = new Point(endX, endY);
            // Opacity is 1 in show mode and 0.7 while editing.
            path.Opacity = maskProViewModel.IsShowMode ? 1 : 0.7;
            path.Fill = gObject.Brush;
            path.StrokeThickness = gObject.LineWidth;
            path.Stroke = gObject.Brush;
            path.Width = Math.Abs(endX - startX);
            path.Height = Math.Abs(endY - startY);
            gObject.Width = Math.Abs(endX - startX);
            gObject.Height = Math.Abs(endY - startY);

            if (!mainCanvas.Children.Contains(gObject))
            {
                mainCanvas.Children.Add(gObject);
            }
            gObject.SetValue(InkCanvas.TopProperty, gObject.Start.Y);
            gObject.SetValue(InkCanvas.LeftProperty, gObject.Start.X);

            List<Point> tempPointList = new List<Point>();
            List<PolygonPointModel> usedPolygonPointModels = gObject.PagePoint;
            gObject.PagePoint = new List<PolygonPointModel>();
            Point tempPoint= new Point();
            foreach (DragPointControl control in dataModel.PointControls)
            {
                // Vertices are stored relative to the box's top-left. (100, 50), (180, 50) and
                // (140, 120) become (0, 0), (80, 0) and (40, 70) in an 80x70 box placed at (100,
                // 50).
                tempPoint = new Point(control.ControlPoint.X - startX, control.ControlPoint.Y - startY);
                tempPointList.Add(tempPoint);
                // The vertex handles leave the canvas. Their screen positions and page data go
                // into PagePoint in vertex order.
                mainCanvas.Children.Remove(control);
                 
                Point realPoint = this.mainCanvas.PointToScreen(control.ControlPoint);
                PolygonPointModel tempPagePoint = new PolygonPointModel();
                tempPagePoint.CurrentPageIndex = control.CurrentPageIndex;
                tempPagePoint.IsPagePointHasValue = control.IsPagePointHasValue;
                tempPagePoint.PagePointX = control.PagePointX;
                tempPagePoint.PagePointY = control.PagePointY;
                tempPagePoint.PointX = realPoint.X;
                tempPagePoint.PointY = realPoint.Y;
                gObject.PagePoint.Add(tempPagePoint);
                
            }

            mainCanvas.InvalidateVisual();

            // PathGeometryData is the string form of the shape. UpdatePolygonData,
            // ShowAsPointControl and saving parse points back out of it.
            PathGeometry geo = mainCanvas.GetPathFromPoints(tempPointList);
            path.Data = geo;
            gObject.PathGeometryData = mainCanvas.GetPathString((PathGeometry)path.Data);
            gObject.IsPagePointHasValue = false;
            
        }

        /// <summary>
        /// Opens a polygon for vertex editing. It hides the object and places a draggable handle at
        /// each vertex, the path point plus the object's Left and Top. Page data comes from the
        /// PagePoint entry with the same screen position. The next ReStorePath turns these handles
        /// back into the same object.
        /// </summary>
        private void ShowAsPointControl(GraphicsObject model)
        {
            lock (PolygonLocker)
            {
                if (model == null)
                {
                    return;
                }
                if (model.UserOperate != UserDrawOpreateType.PolygonDrag && model.OriUserOperate != UserDrawOpreateType.PolygonDrag)
                {
                    return;
                }
                List<Point> points = mainCanvas.GetPointsFromString(model.PathGeometryData);

                DataModel tempModel = new DataModel
                {
                    ID = model.ID
                    ,
                    Name = model.Name
                };
                model.Visibility = Visibility.Collapsed;
                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                mainCanvas.CurrentId = model.ID;
                double left = (double)model.GetValue(InkCanvas.LeftProperty);
                double top = (double)model.GetValue(InkCanvas.TopProperty);
                foreach (Point point in points)
                {
                    DragPointControl control = new DragPointControl();
                    Point realPoint = model.PointToScreen(point);
                    PolygonPointModel polygonPointModel = model.PagePoint.Where(a => a.PointX == realPoint.X && a.PointY == realPoint.Y).FirstOrDefault();
                    if (polygonPointModel != null)
                    {
                        control.IsPagePointHasValue = polygonPointModel.IsPagePointHasValue;
                        control.PagePointX = polygonPointModel.PagePointX;
                        control.PagePointY = polygonPointModel.PagePointY;
                        control.CurrentPageIndex = polygonPointModel.CurrentPageIndex;
                    }
                    DragControlDragBehavior controlDragBehavior = new DragControlDragBehavior();
                    Interaction.GetBehaviors(control).Add(controlDragBehavior);
                    control.Height = 10;
                    control.Width = 10;
                    control.ControlPoint = new Point(point.X + left, point.Y + top);
                    control.SetValue(InkCanvas.LeftProperty, control.ControlPoint.X - 5);
                    control.SetValue(InkCanvas.TopProperty, control.ControlPoint.Y - 5);
                    control.ID = model.ID;
                    mainCanvas.Children.Add(control);
                    tempModel.PointControls.Add(control);
                }
                mainCanvas.DataModels.Add(tempModel);
                mainCanvas.InvalidateVisual();
                UserOperate = UserDrawOpreateType.None;
            }

        }

        /// <summary>
        /// Returns true when the press has been consumed by polygon handling. A double click either
        /// finishes the polygon being drawn or opens a polygon object for editing. While vertex
        /// handles are shown and no new polygon is in progress, a single click on a handle is left
        /// for dragging, and anywhere else it commits the edit.
        /// </summary>
        private bool ProcessPloygon(MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                if (mainCanvas.IsDrawNewPoint && mainCanvas.DataModels.Count > 0)
                {
                    mainCanvas.IsDrawNewPoint = false;
                    ReStorePath();
                }
                else
                {
                    if (e.Source is GraphicsObject)
                    {
                        GraphicsObject model = e.Source as GraphicsObject;

                        if (model == null || (model.UserOperate != UserDrawOpreateType.PolygonDrag && model.OriUserOperate != UserDrawOpreateType.PolygonDrag))
                        {
                            return false;
                        }

                        btn_operate.IsChecked = true;
                        optionBorder.Visibility = Visibility.Visible;
                        btn_MoHu.IsChecked = false;
                        btn_MoHu2.IsChecked = false;
                        btn_DrawPolygon.IsChecked = true;

                        model.IsSelected = false;
                        model.IsUserSelected = false;
                        if (mainCanvas.DataModels != null && mainCanvas.DataModels.Count > 0)
                        {
                            ReStorePath();
                        }
                        ShowAsPointControl(model);
                    }
                }
                e.Handled = true;

                return true;
            }
            else if (mainCanvas.DataModels.Count > 0 && !mainCanvas.IsDrawNewPoint)
            {
                Point point = this.PointToScreen(e.GetPosition(this));
                bool isCircleControl = false;
                // Only the handles of the first point set are hit-tested.
                foreach (DragPointControl control in mainCanvas.DataModels[0].PointControls)
                {
                    Point pointR = control.PointFromScreen(point);
                    if (control.InputHitTest(pointR) is FrameworkElement)
                    {
                        isCircleControl = true;
                        break;
                    }
                }
                if (isCircleControl)
                {
                    return true;
                }
                ReStorePath();
                return true;
            }
            return false;
        }
        //遮罩框改变大小时的Handler
        private void UserDragMove(object o, MouseEventArgs e)
        {
            // Handles a drag of one hole handle. The pointer step moves the edges that handle
            // owns, then the overlay and canvas follow. Objects shift inside the canvas when the
            // top or left edge moves, so they keep their screen place.
            try
            {
                if (maskProViewModel.IsShowMode)
                {
                    return;
                }
                IsPagePointHasValue = false;
                //拖动的时候是鼠标按下未松手的时候
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                if (o is PointControl)
                {
                    PointControl control = o as PointControl;
                    if (control == null)
                    {
                        return;
                    }
                    Point pCenter = e.GetPosition(rootCanvas);
                    if (!maskProViewModel.IsShowMode)
                    {
                        Point movePoint = rootCanvas.PointToScreen(pCenter);
                        // A pointer outside the document corners in screen space moves nothing.
                        if (movePoint.X < PDFLeftScreenCornerPoint.X || movePoint.Y < PDFLeftScreenCornerPoint.Y
                    || movePoint.X > this.PDFRightScreenCornerPoint.X || movePoint.Y > this.PDFRightScreenCornerPoint.Y)
                        {
                            return;
                        }
                    }

                    // The first event of a drag hides the handles and records the origin. The
                    // canvas stays hidden for the whole drag until mouse up shows it again.
                    if (!isUserDragResize)
                    {
                        ShowOrHidePointControl(Visibility.Collapsed);
                    }
                    mainCanvas.Visibility = Visibility.Hidden;

                    Point movePointNow = e.GetPosition(rootCanvas);
                    if (!isUserDragResize)
                    {
                        dragMoverStart = new Vector(pCenter.X, pCenter.Y);
                    }
                    isUserDragResize = true;


                    Vector dragEndVector = new Vector(movePointNow.X, movePointNow.Y);

                    Vector deltaMove = Vector.Subtract(dragEndVector, dragMoverStart);
                    dragMoverStart = dragEndVector;

                    // Each handle moves only its own edges. TopMiddle changes start Y, and
                    // RightTopCorner changes start Y and end X.
                    switch (control.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + deltaMove.X,
                                    drawRectStartPoint.Y + deltaMove.Y);
                            break;
                        case PointControlPosionEnum.TopMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + deltaMove.Y);
                            break;
                        case PointControlPosionEnum.RightTopCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + deltaMove.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X + deltaMove.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + deltaMove.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightBottomCorner:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + deltaMove.X,
                                drawRectEndPoint.Y + deltaMove.Y);
                            break;
                        case PointControlPosionEnum.BottomMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + deltaMove.Y);
                            break;
                        case PointControlPosionEnum.LeftBottomCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + deltaMove.X, drawRectStartPoint.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + deltaMove.Y);
                            break;
                        case PointControlPosionEnum.LeftMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + deltaMove.X, drawRectStartPoint.Y);
                            break;
                    }

                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                    mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                    mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                    mainCanvas.Width = drawRect.Rect.Width;
                    mainCanvas.Height = drawRect.Rect.Height;

                    double tempLeft = 0;
                    double tempTop = 0;
                    foreach (GraphicsObject item in UserPaintObjects)
                    {
                        if (item.UserOperate == UserDrawOpreateType.Move || item.IsStroke || item.UserOperate == UserDrawOpreateType.Eraser)
                        {
                            continue;
                        }
                        if (item.IsRemoved)
                        {
                            continue;
                        }
                        tempLeft = (double)item.GetValue(InkCanvas.LeftProperty);
                        tempTop = (double)item.GetValue(InkCanvas.TopProperty);
                        switch (control.PosionType)
                        {
                            case PointControlPosionEnum.LeftTopCorner:
                                // Subtracting the step cancels the edge move. If the left edge
                                // moves +10, an item at Left 50 goes to 40 and stays in place on
                                // screen.
                                item.Start = new Point(tempLeft - deltaMove.X, tempTop - deltaMove.Y);
                                item.End = new Point(tempLeft + item.ActualWidth - deltaMove.X,
                                    tempTop + item.ActualHeight - deltaMove.Y);
                                break;
                            case PointControlPosionEnum.TopMiddle:
                                item.Start = new Point(tempLeft, tempTop - deltaMove.Y);
                                item.End = new Point((tempLeft + item.ActualWidth), tempTop + item.ActualHeight - deltaMove.Y);
                                break;
                            case PointControlPosionEnum.RightTopCorner:
                                item.Start = new Point(tempLeft, tempTop - deltaMove.Y);
                                item.End = new Point(tempLeft + item.ActualWidth, tempTop + item.ActualHeight - deltaMove.Y);
                                break;
                            case PointControlPosionEnum.LeftBottomCorner:
                                item.Start = new Point(tempLeft - deltaMove.X, tempTop);
                                item.End = new Point((tempLeft + item.ActualWidth - deltaMove.X),
                                    tempTop + item.ActualHeight);
                                break;
                            case PointControlPosionEnum.LeftMiddle:
                                item.Start = new Point(tempLeft - deltaMove.X, tempTop);
                                item.End = new Point((tempLeft + item.ActualWidth - deltaMove.X),
                                    tempTop + item.ActualHeight);
                                break;
                        }
                        // Left and Top take the smaller of Start and End on each axis.
                        tempLeft = item.Start.X > item.End.X ? item.End.X : item.Start.X;
                        tempTop = item.Start.Y > item.End.Y ? item.End.Y : item.Start.Y;
                        item.SetValue(InkCanvas.TopProperty, tempTop);
                        item.SetValue(InkCanvas.LeftProperty, tempLeft);

                    }
                }
                  
            }
            catch
            {

            }
          
        }

        #endregion

        #region 遮罩窗口公开调用的外部方法
        /// <summary>
        /// Host call that places the hole at given screen corners; it is ignored until a hole
        /// exists. On the dispatcher it converts the corners, repeats the usual hole update and
        /// makes the canvas ignore hits in show mode. ReSizeAction is then queued at render
        /// priority with the show-mode flag.
        /// </summary>
        public void MoveSpotWindow(Point start
            , Point end, Action<MaskProWindowNew, bool> ReSizeAction)
        {
            if (!isDrawRectCompleted)
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {

                Point realStart = rootCanvas.PointFromScreen(start);
                Point realEnd = rootCanvas.PointFromScreen(end);

                drawRectStartPoint = realStart;
                drawRectEndPoint = realEnd;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);

                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;

                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
                //如果仅仅为隐藏模式，则不允许画图以及移动画的遮罩
                if (maskProViewModel.IsShowMode)
                {
                    mainCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                    rootCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                    mainCanvas.IsHitTestVisible = false;
                }

                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ReSizeAction?.Invoke(this, maskProViewModel.IsShowMode);
                }), System.Windows.Threading.DispatcherPriority.Render);
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// Loads a saved mask. The hole comes from the stored screen corners, the overlay takes
        /// BackgroundColor, and outside show mode the handles are created hidden. Items are rebuilt
        /// in a later dispatcher pass. Show mode then requests a zoom; otherwise ReSizeAction runs,
        /// the cover goes and the handles appear. loadCompleted runs last.
        /// </summary>
        public   void IniData(FillRectDataRoot fillRectData, Action<MaskProWindowNew, bool> ReSizeAction
            , bool isShowModel = false
            , Action loadCompleted=null)
        {
            courseId = fillRectData.CourseId;
           
            // Each loaded item adds one ID to HistoryList, so this count is the depth below which
            // undo refuses to pop.
            this.baseObjectCount = fillRectData.DataList.Count;
            this.toolBar.Visibility = isShowModel ? Visibility.Hidden : Visibility.Visible;
            if (isShowModel)
            {
                // Show mode starts in document-drag mode, where the canvas ignores hits.
                SetModel(true, false);
            }
            backgroundColor = fillRectData.BackgroundColor;
            this.coverUc.Visibility = Visibility.Visible;
            maskProViewModel.IsShowMode = isShowModel;
            isDrawRectCompleted = true;
            // BackgroundColor must be a string that ColorConverter accepts.
            mainPath.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(fillRectData.BackgroundColor));
            drawRectStartPoint = rootCanvas.PointFromScreen(new Point(fillRectData.LeftPointX, fillRectData.LeftPointY));
            drawRectEndPoint = rootCanvas.PointFromScreen(new Point(fillRectData.RightPointX, fillRectData.RightPointY));
            drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
            mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
            RefreshTooBarPosion(drawRectEndPoint);
            mainCanvas.Width = drawRect.Rect.Width;
            mainCanvas.Height = drawRect.Rect.Height;

            mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
            mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);

            mainCanvas.Visibility = Visibility.Visible;

            if (!isShowModel)
            {
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, false);
                ShowOrHidePointControl(Visibility.Collapsed);
            }

            // Runs after this method returns, at render priority, using the canvas position and
            // size assigned above.
            mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (FillRectDataModel item in fillRectData.DataList)
                {
                    
                    Point drawUseStart = mainCanvas.PointFromScreen(new Point(item.LeftPointX, item.LeftPointY));
                    Point drawUseEnd = mainCanvas.PointFromScreen(new Point(item.RightPointX, item.RightPointY));
                    GraphicsObject model = new GraphicsObject();
                    model.RenderTransform = new RotateTransform();
                    model.IsVisivile = true;
                    model.UserHistoryOperate = UserHistoryOperateEnum.Add;
                    model.UserOperate = item.UserOperate;
                    // Only IsShowRect items keep their stored Order; the others get -1 and are
                    // skipped in playback.
                    model.Order = item.IsShowRect ? item.Order : -1;
                    string tempGuid = Guid.NewGuid().ToString("N");
                    model.ID = "visual_" + tempGuid;

                    model.IsPagePointHasValue = true;
                    var tempBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.SelectColor));
                    model.Brush = tempBrush;
                    model.StrokeBrush = model.Brush;
                    model.LineWidth = item.LineWidth;
                    model.IsEditable = !maskProViewModel.IsShowMode;
                    model.OrderVisibility = item.IsShowRect ?
                        (maskProViewModel.IsShowMode ? Visibility.Collapsed : Visibility.Visible) :
                        Visibility.Collapsed;
                    // Items of type None are rebuilt as rectangles too, together with their page
                    // positions.
                    if (model.UserOperate == UserDrawOpreateType.DrawRect || model.UserOperate == UserDrawOpreateType.None)
                    {
                        //左右相对幻灯片页码以及坐标
                        model.PageLeftPointX = item.PageLeftPointX;
                        model.PageLeftPointY = item.PageLeftPointY;
                        model.PageRightPointX = item.PageRightPointX;
                        model.PageRightPointY = item.PageRightPointY;
                        model.CurrentPageIndex = item.CurrentPageIndex;
                        model.RightPageIndex = item.RightPageIndex;
                        model.Start = drawUseStart;
                        model.End = drawUseEnd;


                        Rectangle r = new Rectangle();
                        r.IsHitTestVisible = false;
                        if (!maskProViewModel.IsShowMode)
                        {
                            AddItemHandler(model);
                        }
                        r.Name = "rect_" + tempGuid;
                        r.Width = Math.Abs(model.End.X - model.Start.X);
                        r.Height = Math.Abs(model.End.Y - model.Start.Y);
                        // Opacity is 1 in show mode; while editing it is 0.7 for numbered items
                        // and 0.95 for the others.
                        r.Opacity = isShowModel ? 1 : (item.IsShowRect ? 0.7 : 0.95);
                        model.Width = Math.Abs(model.End.X - model.Start.X);
                        model.Height = Math.Abs(model.End.Y - model.Start.Y);
                        r.Fill = model.Brush;
                        r.StrokeThickness = model.LineWidth;
                        r.Stroke = model.StrokeBrush;
                        model.Content = r;
                        //画板中添加遮罩矩形组件
                        mainCanvas.Children.Add(model);
                        model.SetValue(InkCanvas.TopProperty, model.Start.Y > model.End.Y ? model.End.Y : model.Start.Y);
                        model.SetValue(InkCanvas.LeftProperty, model.Start.X > model.End.X ? model.End.X : model.Start.X);
                        UserPaintObjects.Add(model);

                        HistoryList.Add(model.ID);
                        model.Angle = item.Angle;
                    }
                    else if (model.UserOperate == UserDrawOpreateType.PolygonDrag)
                    {
                        model.IsShowResizeControl = false; Path path = new Path();
                        path.IsHitTestVisible = false;
                        double lastStartX, lastStartY, lastEndY, lastEndX;
                        lastEndX = 0; lastStartX = lastStartY = lastEndY = lastEndX;
                        // The polygon's box comes from the minimum and maximum vertex screen
                        // positions, converted to canvas coordinates.
                        model.Start = mainCanvas.PointFromScreen(new Point(item.PagePoint.Min(p => p.PointX)
                                    , item.PagePoint.Min(p => p.PointY)));
                        model.End = mainCanvas.PointFromScreen(new Point(item.PagePoint.Max(p => p.PointX)
                                    , item.PagePoint.Max(p => p.PointY)));
                        lastStartX = model.Start.X;
                        lastStartY = model.Start.Y;
                        lastEndY = model.End.Y;
                        lastEndX = model.End.X;


                        path.Name = "visual_" + tempGuid;
                        path.Opacity = isShowModel ? 1 : 0.7;
                        path.Fill = model.Brush;
                        path.StrokeThickness = model.LineWidth;
                        path.Stroke = model.StrokeBrush;
                        path.Width = Math.Abs(lastEndX - lastStartX);
                        path.Height = Math.Abs(lastEndY - lastStartY);
                        model.Width = Math.Abs(lastEndX - lastStartX);
                        model.Height = Math.Abs(lastEndY - lastStartY);
                        model.Content = path;
                        mainCanvas.Children.Add(model);
                        model.SetValue(InkCanvas.TopProperty, model.Start.Y );
                        model.SetValue(InkCanvas.LeftProperty, model.Start.X);

                        List<Point> tempPointList = new List<Point>();
                        model.PagePoint = new List<PolygonPointModel>();
                        foreach (PolygonPointModel point in item.PagePoint)
                        {
                            Point pointer = new Point(point.PointX, point.PointY);
                            // Each vertex goes from screen to canvas to the object's coordinates,
                            // and then the box start is subtracted.
                            pointer = mainCanvas.TranslatePoint(mainCanvas.PointFromScreen(pointer), model);
                            pointer.X = pointer.X - lastStartX ;
                            pointer.Y = pointer.Y - lastStartY ;
                            tempPointList.Add(pointer);
                            PolygonPointModel tempModel = new PolygonPointModel();
                            tempModel.IsPagePointHasValue = point.IsPagePointHasValue;
                            tempModel.PointX = point.PointX;
                            tempModel.PointY = point.PointY;
                            tempModel.PagePointX = point.PagePointX;
                            tempModel.PagePointY = point.PagePointY;
                            tempModel.CurrentPageIndex = point.CurrentPageIndex;
                            model.PagePoint.Add(tempModel);
                        }
                        model.Angle = item.Angle;
                        PathGeometry geo =  mainCanvas.GetPathFromPoints(tempPointList);
                        path.Data = geo;
                        if (!maskProViewModel.IsShowMode)
                        {
                            AddItemHandler(model);
                        }
                        UserPaintObjects.Add(model);
                        HistoryList.Add(model.ID);

                        model.PathGeometryData = mainCanvas.GetPathString((PathGeometry)path.Data);
                    }
                }
                // Show mode goes straight into the zoom request; editing mode hands control back
                // through ReSizeAction.
                if (isShowModel)
                {
                    btn_Scale_Click(null, null);
                }
                else
                {
                    ReSizeAction?.Invoke(this, maskProViewModel.IsShowMode);
                    coverUc.Visibility = Visibility.Collapsed;
                    ShowOrHidePointControl();
                }
                loadCompleted?.Invoke();
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// Places the hole at new screen corners, then moves the canvas and handles. Setting
        /// isScalCompleted releases the wait in btn_Scale_Click.
        /// </summary>
        public void ScaleMask(Point startNew, Point endNew, Action<bool> ReSizeAction)
        {
            // Invoke blocks the caller until the update has run on the UI thread.
            Dispatcher.Invoke(new Action(() =>
            {
                Point realStart = rootCanvas.PointFromScreen(startNew);
                Point realEnd = rootCanvas.PointFromScreen(endNew);

                drawRectStartPoint = realStart;
                drawRectEndPoint = realEnd;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);

                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;


                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
                isScalCompleted = true;
            }), DispatcherPriority.Render);

        }
        #endregion

        #region IDiapose
        /// <summary>
        /// Exceptions from disposal are written to the console instead of being thrown.
        /// </summary>
        public void Dispose()
        {

            try
            {
                Dispose(true);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("error:" + ex.Message);
            }
        }

        /// <summary>
        /// The finalizer only marks the instance disposed, because managed cleanup runs only when
        /// Dispose is called directly.
        /// </summary>
        ~MaskProWindowNew()
        {
            Dispose(false);
        }


        /// <summary>
        /// Clears UserPaintObjects on the first managed call. Later calls only set the flag again.
        /// </summary>
        protected virtual void Dispose(bool disposeManageResourse)
        {
            if (!_disposed)
            {
                if (disposeManageResourse)
                {
                    try
                    {
                        UserPaintObjects.Clear();
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine("error:" + ex.Message);
                    }
                }
            }

            _disposed = true;
        }

        #endregion

        /// <summary>
        /// Switches to unnumbered rectangles filled with color88's background. The previous colour
        /// is saved for btn_MoHu_Click to restore.
        /// </summary>
        private void btn_MoHu2_Click(object sender, RoutedEventArgs e)
        {
            tempBrush = maskProViewModel.SelectedColor;
            maskProViewModel.SelectedColor = color88.Background;
            maskProViewModel.StrokeBrush = maskProViewModel.SelectedColor;
            isClearBg = true;
            this.SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DrawRect);
            //打开可印底模块
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx210020",
                Passive = "",
                FromPos = "MaskProWindowNew.btn_MoHu2_Click"
            });
        }

        /// <summary>
        /// Commits polygons, saves a screenshot of the hole to a temp JPEG, and builds a
        /// FillRectDataRoot in screen coordinates. For each live object it stores the box from
        /// Left, Top and actual size, page data if present, order, angle and colours. The result
        /// goes to FillRect and SaveAction.
        /// </summary>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // 保存
            ReStorePath();
            optionBorder.Visibility = Visibility.Collapsed;

            FillRectDataRoot root = new FillRectDataRoot();
            System.Drawing.Bitmap bmp = this.CopyBitmapFromScreenSnapshot(this.drawRect.Rect);
            root.CoverImage = ToFile(bmp);
            root.CourseId = this.courseId;
            Point tempStart = rootCanvas.PointToScreen(this.DrawRectStartPoint);
            Point tempEnd = rootCanvas.PointToScreen(this.DrawRectEndPoint);
            root.LeftPointX = tempStart.X;
            root.LeftPointY = tempStart.Y;
            root.RightPointX = tempEnd.X;
            root.RightPointY = tempEnd.Y;
            if (!string.IsNullOrEmpty(this.backgroundColor))
            {
                root.BackgroundColor = backgroundColor;
            }
            foreach (GraphicsObject item in UserPaintObjects)
            {
                if (item == null || item.IsRemoved)
                {
                    continue;
                }
                double left = (double)item.GetValue(InkCanvas.LeftProperty);
                double top = (double)item.GetValue(InkCanvas.TopProperty);
                Point tempStartNow = mainCanvas.PointToScreen(new Point(left, top));
                Point tempEndNow = mainCanvas.PointToScreen(new Point(left + item.ActualWidth, top + item.ActualHeight));
                FillRectDataModel model = new FillRectDataModel();
                model.LeftPointX = tempStartNow.X;
                model.LeftPointY = tempStartNow.Y;
                model.IsShowRect = item.IsShowRect;
                model.RightPointX = tempEndNow.X;
                model.RightPointY = tempEndNow.Y;
                // Every object is saved as a rectangle unless the polygon branch below overrides
                // it.
                model.UserOperate = UserDrawOpreateType.DrawRect;
                if (item.IsPagePointHasValue)
                {
                    model.PageLeftPointX = item.PageLeftPointX;
                    model.PageLeftPointY = item.PageLeftPointY;
                    model.PageRightPointX = item.PageRightPointX;
                    model.PageRightPointY = item.PageRightPointY;
                    model.CurrentPageIndex = item.CurrentPageIndex;
                    model.RightPageIndex = item.RightPageIndex;
                    model.IsPagePointHasValue = true;
                }
                if (item.UserOperate == UserDrawOpreateType.PolygonDrag || item.OriUserOperate == UserDrawOpreateType.PolygonDrag)
                {
                    model.UserOperate = UserDrawOpreateType.PolygonDrag;
                    Point tempPoint=new Point();
                    List<PolygonPointModel> polygonPointModels = item.PagePoint;
                    item.PagePoint = new List<PolygonPointModel>();
                    // Polygon vertices are saved as screen positions. Page data is reused only
                    // from an old entry whose screen position matches exactly.
                    foreach (Point tempPointInPolygon in mainCanvas.GetPointsFromString(item.PathGeometryData))
                    {
                        tempPoint = new Point(tempPointInPolygon.X + left, tempPointInPolygon.Y + top);
                        tempPoint = mainCanvas.PointToScreen(tempPoint);
                        PolygonPointModel tempModel = new PolygonPointModel();
                        PolygonPointModel tempPolygonPolygonPointModel= polygonPointModels.Where(poly => poly.PointX == tempPoint.X && poly.PointY == tempPoint.Y).FirstOrDefault();
                        if (tempPolygonPolygonPointModel != null)
                        {
                            tempModel.IsPagePointHasValue = tempPolygonPolygonPointModel.IsPagePointHasValue;
                            tempModel.PagePointX = tempPolygonPolygonPointModel.PagePointX;
                            tempModel.PagePointY = tempPolygonPolygonPointModel.PagePointY;
                            tempModel.CurrentPageIndex = tempPolygonPolygonPointModel.CurrentPageIndex;
                        }
                        tempModel.PointX = tempPoint.X;
                        tempModel.PointY = tempPoint.Y;
                        item.PagePoint.Add(tempModel);
                    }
                    model.IsPagePointHasValue = false;
                    model.PagePoint = item.PagePoint;
                }
                model.Order = item.Order;
                model.Angle = item.Angle;
                SolidColorBrush itemBrush = (item.Brush as SolidColorBrush);
                // Colours are saved in #AARRGGBB form, which IniData parses back with
                // ColorConverter.
                model.SelectColor = itemBrush.Color.ToString();
                if (item.StrokeBrush != null)
                {
                    SolidColorBrush strokeBrush = (item.StrokeBrush as SolidColorBrush);
                    model.StrokeBrushColor = strokeBrush.Color.ToString();
                }
                root.DataList.Add(model);
            }
            FillRect = root;
            SaveAction?.Invoke(root, this);
        }

        #region 演示模式用到的代码

        /// <summary>
        /// Copies the screen pixels under the hole into a 32-bit ARGB bitmap. The corners come from
        /// the fields, and region only decides the empty case, which returns null. Whatever is on
        /// screen there at that moment is captured, and the coordinates are truncated to integers.
        /// </summary>
        private System.Drawing.Bitmap CopyBitmapFromScreenSnapshot(Rect region)
        {
            if (region.IsEmpty)
                return null;
            //当前可编辑矩形
            Point start = rootCanvas.PointToScreen(this.drawRectStartPoint);
            Point end = rootCanvas.PointToScreen(this.drawRectEndPoint);
            System.Drawing.Rectangle screenRegion = new System.Drawing.Rectangle((int)start.X, (int)start.Y
                , (int)Math.Abs(end.X - start.X), (int)Math.Abs(end.Y - start.Y));
            System.Drawing.Bitmap bmp =
                new System.Drawing.Bitmap(screenRegion.Width, screenRegion.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bmp))
            {
                graphics.Clear(System.Drawing.Color.Transparent);
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                graphics.CopyFromScreen((int)start.X,
                    (int)start.Y, 0, 0,
                    screenRegion.Size, System.Drawing.CopyPixelOperation.SourceCopy);
            }
            Console.WriteLine("截图图片大小：w:" + bmp.Width + " h:" + bmp.Height);
            return bmp;
        }

        //截图保存为临时jpg文件
        internal static string ToFile(System.Drawing.Bitmap bitmap)
        {
            // Saves under the generated temp name with a .jpg extension. The bitmap is disposed
            // here, so the caller must not use it afterwards.
            string fileName = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".jpg");
            bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            bitmap.Dispose();
            bitmap = null;
            return fileName;
        }

        /// <summary>
        /// Toolbar entry for stepping playback forward one item.
        /// </summary>
        private void btn_Play_Click(object sender, RoutedEventArgs e)
        {
            PlayShowModel();


        }

        /// <summary>
        /// Steps playback forward by fading out the visible object whose Order is the next index,
        /// and returns how many numbered objects remain. With 3 numbered objects the calls return
        /// 2, 1 and 0; the next call stops every fade, restores opacity, resets to the start and
        /// returns 0.
        /// </summary>
        private int PlayShowModel()
        {
            int allCount = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1).Count();
            if (allCount == 0)
            {
                return 0;
            }
            if (indexPlay >= allCount)
            {
                foreach (string key in this.storyDic.Keys)
                {
                    var stroy = storyDic[key];
                    stroy?.Stop();
                }
                storyDic.Clear();

                foreach (var item in UserPaintObjects)
                {

                    if (item.IsShowRect && !item.IsRemoved)
                    {
                        item.SetValue(UIElement.OpacityProperty, maskProViewModel.IsShowMode ? 1.0 : 0.7);
                    }
                }
                indexPlay = -1;

                return 0;
            }
            // The first call jumps from -1 to 1, because Order numbering starts at 1.
            indexPlay = (indexPlay == -1 ? 1 : indexPlay + 1);
            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (var item in UserPaintObjects)
                {
                    if (item.Order == indexPlay && item.IsVisible)
                    {
                        ShowStoryStart(item);
                        break;
                    }
                }
            }));
            return allCount - indexPlay;
        }

        /// <summary>
        /// Steps back. Every running fade stops with its object's opacity set to 0, then the object
        /// at the current index is shown again and the index drops. After fading 1 and 2, stepping
        /// back shows 2, leaves 1 hidden and sets the index to 1.
        /// </summary>
        private int PlayShowModelBack()
        {
            int allCount = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1).Count();
            if (allCount == 0 || indexPlay <= 0)
            {
                return 0;
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (var key in this.storyDic.Keys)
                {
                    var stroy = storyDic[key];
                    stroy?.Stop();
                    var item = this.UserPaintObjects.Where(el => el != null && el.ID == key).FirstOrDefault();
                    if (item != null)
                    {
                        item.SetValue(UIElement.OpacityProperty, 0d);
                    }
                }
                storyDic.Clear();
                foreach (var item in UserPaintObjects)
                {
                    if (item.Order == indexPlay && item.IsVisible)
                    {
                        item.SetValue(UIElement.OpacityProperty, maskProViewModel.IsShowMode ? 1.0 : 0.7);
                        item.Visibility = Visibility.Visible;
                        break;
                    }
                }
            }));
            indexPlay = (indexPlay - 1);
            return allCount - indexPlay;
        }
        #endregion

        /// <summary>
        /// Enters DeleteTo mode with point erasing and a custom eraser cursor loaded from the
        /// application's image folder. A press on an object then removes it through
        /// MainCanvas_PreviewMouseLeftButtonDown.
        /// </summary>
        private void btn_Rubber_Click(object sender, RoutedEventArgs e)
        {
            Utilities.VisualHelper.CorrectMouseCapture(this);
            Utilities.VisualHelper.CorrectMouseCapture(this.rootCanvas);
            Utilities.VisualHelper.CorrectMouseCapture(this.mainCanvas);
            //开始擦除
            optionBorder.Visibility = Visibility.Collapsed;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DeleteTo, InkCanvasEditingMode.EraseByPoint);
            mainCanvas.ForceCursor = true;
            mainCanvas.UseCustomCursor = true;
            mainCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSourceToBitmap(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/eraser.png", UriKind.RelativeOrAbsolute)));
            Mouse.UpdateCursor();
            // The eraser tip is a rectangle 50 wide and 70 high.
            RectangleStylusShape rectangle = new RectangleStylusShape
            (
                50, 70
            );
            mainCanvas.EraserShape = rectangle;
            rectangle = null;
        }

        /// <summary>
        /// Toggles the option panel and switches to numbered-rectangle mode.
        /// </summary>
        private void btn_operate_Click(object sender, RoutedEventArgs e)
        {

            optionBorder.Visibility = optionBorder.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            btn_MoHu.IsChecked = true;
            btn_MoHu2.IsChecked = false;
            btn_MoHu_Click(sender, e);
        }

        private void toolBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Delete hides the last selected live object, marks it removed, records it for undo and
        /// renumbers the rest. The arrow keys and number-pad 8, 2, 4 and 6 nudge it by
        /// moveStepLength.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            int moveStep = moveStepLength;
            switch (e.Key)
            {
                case Key.Delete:
                    e.Handled = true;
                    GraphicsObject selectObj = UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).LastOrDefault();
                    if (selectObj == null)
                    {
                        return;
                    }
                    selectObj.IsRemoved = true;
                    selectObj.AddHistory(true);
                    selectObj.IsUserSelected = false;
                    selectObj.Visibility = Visibility.Collapsed;
                    selectObj.OrderVisibility = Visibility.Collapsed;
                    int originOrder = selectObj.Order;
                    ResetOrder(selectObj.Order,true);
                    break;
                case Key.Up:
                case Key.NumPad8:
                    e.Handled = true;
                    moveStep = -moveStepLength;
                    AddMoveHistory(moveStep, 1);
                    break;
                case Key.Down:
                case Key.NumPad2:
                    e.Handled = true;
                    AddMoveHistory(moveStep, 3);
                    break;
                case Key.Left:
                case Key.NumPad4:
                    e.Handled = true;
                    moveStep = -moveStepLength;
                    AddMoveHistory(moveStep, 0);
                    break;
                case Key.Right:
                case Key.NumPad6:
                    e.Handled = true;
                    AddMoveHistory(moveStep, 2);
                    break;
                case Key.NumPad7:

                    break;
                case Key.NumPad3:

                    break;
                case Key.NumPad5:

                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// moveType 0 and 2 move horizontally, 1 and 3 vertically, and the sign is already in
        /// moveStep; Left gives -3. Page data is cleared because the position changed. Polygon
        /// vertex screen positions shift by the same step.
        /// </summary>
        private void AddMoveHistory(int moveStep, int moveType)
        {
            GraphicsObject selectObj = UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).LastOrDefault();
            if (selectObj == null)
            {
                return;
            }
            selectObj.AddHistory();
            selectObj.IsPagePointHasValue = false;
            switch (moveType)
            {
                //左 右
                case 0:
                case 2:
                    selectObj.Start = new Point(selectObj.Start.X + moveStep, selectObj.Start.Y);
                    selectObj.End = new Point(selectObj.End.X + moveStep, selectObj.End.Y);
                    if (selectObj.UserOperate == UserDrawOpreateType.PolygonDrag || selectObj.OriUserOperate == UserDrawOpreateType.PolygonDrag)
                    {
                        selectObj.IsVisivile = true;
                        foreach (var item in selectObj.PagePoint)
                        {
                            item.PointX = item.PointX + moveStep;
                            item.IsPagePointHasValue = false;
                        }
                        selectObj.SetValue(InkCanvas.LeftProperty, selectObj.Start.X);
                        selectObj.SetValue(InkCanvas.TopProperty, selectObj.Start.Y);
                    }
                    break;
                //上 下
                case 1:
                case 3:
                    selectObj.Start = new Point(selectObj.Start.X, selectObj.Start.Y + moveStep);
                    selectObj.End = new Point(selectObj.End.X, selectObj.End.Y + moveStep);

                    if (selectObj.UserOperate == UserDrawOpreateType.PolygonDrag || selectObj.OriUserOperate == UserDrawOpreateType.PolygonDrag)
                    {
                        selectObj.IsVisivile = true;
                        foreach (var item in selectObj.PagePoint)
                        {
                            item.PointY = item.PointY + moveStep;
                            item.IsPagePointHasValue = false;
                        }
                        selectObj.SetValue(InkCanvas.LeftProperty, selectObj.Start.X);
                        selectObj.SetValue(InkCanvas.TopProperty, selectObj.Start.Y);
                    }
                    break;
            }
            selectObj.SetValue(InkCanvas.LeftProperty, selectObj.Start.X);
            selectObj.SetValue(InkCanvas.TopProperty, selectObj.Start.Y);
        }

        /// <summary>
        /// Fades Opacity from fromValue to 0 over two seconds with cubic ease-out and holds 0 at
        /// the end. TryAdd keeps the first storyboard stored for an ID, but the new fade still
        /// starts.
        /// </summary>
        internal void ShowStoryStart(GraphicsObject element, double fromValue = 1)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (element == null)
                {
                    return;
                }
                DoubleAnimation moveStage = new DoubleAnimation(fromValue, 0, new Duration(TimeSpan.FromSeconds(2)));
                moveStage.AutoReverse = false;
                CubicEase easeOfMoveStage = new CubicEase();
                easeOfMoveStage.EasingMode = EasingMode.EaseOut;
                moveStage.EasingFunction = easeOfMoveStage;
                moveStage.FillBehavior = FillBehavior.HoldEnd;
                Storyboard secondboardOfAnimation = new Storyboard();
                secondboardOfAnimation.Children.Add(moveStage);
                secondboardOfAnimation.AccelerationRatio = 0.2;
                secondboardOfAnimation.DecelerationRatio = 0.1;
                Storyboard.SetTarget(moveStage, element);
                Storyboard.SetTargetProperty(moveStage, new PropertyPath("Opacity"));
                storyDic.TryAdd(element.ID, secondboardOfAnimation);
                secondboardOfAnimation.Begin();

            }));

        }

        /// <summary>
        /// ICardPlayer forward step, the same as the play button.
        /// </summary>
        public void PlayNext()
        {
            PlayShowModel();
        }

        /// <summary>
        /// False when there are no numbered objects or the index equals their count. With 3 objects
        /// and index 3 it is false, and at -1 it is true.
        /// </summary>
        public bool HasNext()
        {
            int allCount = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1).Count();
            if (allCount == 0)
            {
                return false;
            }
            if (indexPlay == allCount)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only once at least one item has been played forward and numbered objects exist.
        /// </summary>
        public bool HasPrevious()
        {
            int allCount = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1).Count();
            if (allCount == 0 || indexPlay <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ICardPlayer backward step through PlayShowModelBack.
        /// </summary>
        public void PlayPrevious()
        {
            PlayShowModelBack();
        }

        public void CloseWin()
        {
            this.Close();
        }

        /// <summary>
        /// These ICardPlayer members have no effect in this window.
        /// </summary>
        public void ZoomIn()
        {

        }

        public void ZoomOut()
        {

        }

        public void RotationLeft()
        {

        }

        public void RotationRight()
        {

        }
    
        /// <summary>
        /// MaskDrag switches to document-drag mode. It passes a null event, which
        /// btn_DragPdfMove_Click checks for.
        /// </summary>
        private void HandlePlayerCommand(PlayerCommandMsg cmd)
        {
            if (cmd.Command == PlayerCommand.MaskDrag)
            {
                btn_DragPdfMove_Click(this, null);
            }
        }
    }
}
