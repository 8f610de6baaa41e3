/*
 * Implements a full-window mask in which the user drags out a rectangle over a PDF area, then
 * moves it, resizes it with eight handles and sends it for export. A global message filter redraws
 * the rectangle while it is first drawn. Mouse-up normalizes it, clamps it to the PDF screen box,
 * creates the handles and shows the toolbar. After that, window mouse events move the whole
 * rectangle, and the static PointControl event resizes it. Every step keeps drawRectStartPoint and
 * drawRectEndPoint in rootCanvas coordinates and cuts them out of oriRectGeometry, which Loaded
 * builds and so must exist before any drawing. The Complete and Continue buttons set CloseState
 * and invoke ExportPdfToPng7ClipHandler; closing asks for confirmation only while CloseState is 0.
 */
using SELMELIO.HttpProxy;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Windows;
using Microsoft.Expression.Interactivity.Layout;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// Interaction logic for LongShootWindow2.xaml
    /// </summary>
    public partial class LongShootWindow2 : Window
    {
        /// <summary>
        /// Registered as a WinForms message filter in the constructor and removed again in Closed;
        /// its WhenUserDragedHandler event drives the live redraw while the rectangle is first
        /// being drawn.
        /// </summary>
        GlobalHandler globalClick;
        /// <summary>
        /// Static, so one lock is shared by every instance of this window; only the toolbar
        /// Dragging handler takes it.
        /// </summary>
        static object dragMoveLocker = new object();
        /// <summary>
        /// The eight resize handles. AddPC creates them once, when the first selection completes,
        /// and UpdatePC moves them afterwards. ShowOrHidePointControl does nothing until all eight
        /// exist.
        /// </summary>
        PointControl pointControlLeftTop;
        PointControl pointControlTop;
        PointControl pointControlRightTop;
        PointControl pointControlRight;
        PointControl pointControlBottomRight;
        PointControl pointControlBottom;
        PointControl pointControlBottomLeft;
        PointControl pointControlLeft;
        /// <summary>
        /// Invoked with false by the left-page button and with true by the right-page button.
        /// </summary>
        public System.Action<bool> TurnPageHandler;
        /// <summary>
        /// Invoked by both Complete and Continue, with this window and the float 5.
        /// </summary>
        public System.Action<LongShootWindow2, float> ExportPdfToPng7ClipHandler;
        /// <summary>
        /// Top-left and bottom-right of the PDF area in screen pixels. Mouse-up clamping, rectangle
        /// moves and handle drags all test screen points against these two corners, so they must
        /// describe the PDF area before the user draws.
        /// </summary>
        public System.Drawing.Point PDFLeftScreenCornerPoint = new System.Drawing.Point(0, 0);
        public System.Drawing.Point PDFRightScreenCornerPoint = new System.Drawing.Point(0, 0);
        /// <summary>
        /// This class only ever sets this to false, whenever the rectangle is moved or resized.
        /// </summary>
        public bool IsPagePointHasValue { get; set; }
        public bool IsCross2Page { get; set; }
        public double PageLeftPointX { get; set; }
        public double PageLeftPointY { get; set; }
        public double PageLeftPointX2 { get; set; }
        public double PageLeftPointY2 { get; set; }
        public double PageRightPointX { get; set; }
        public double PageRightPointY { get; set; }
        public double PageRightPointX2 { get; set; }
        public double PageRightPointY2 { get; set; }
        public int CurrentPageIndex { get; set; } = 0;
        public int RightPageIndex { get; set; } = 0;

        /// <summary>
        /// Holds the current selection. Every redraw excludes it from oriRectGeometry to cut the
        /// visible hole in mainPath.
        /// </summary>
        private RectangleGeometry drawRect = new RectangleGeometry();
        /// <summary>
        /// Both points are in rootCanvas coordinates. After the first mouse-up they are normalized,
        /// so start is the top-left and end is the bottom-right.
        /// </summary>
        public Point DrawRectStartPoint { get => drawRectStartPoint; private set => drawRectStartPoint = value; }
        public Point DrawRectEndPoint { get => drawRectEndPoint; private set => drawRectEndPoint = value; }
        /// <summary>
        /// Bound to imageList in Loaded and cleared when the user confirms closing. A non-empty
        /// list lets Complete run even without a drawn rectangle.
        /// </summary>
        public ObservableCollection<ImageEntity> ImageList = new ObservableCollection<ImageEntity>();
        public bool IsUserDragPDFMove { get => isUserDragPDFMoveRect; private set => isUserDragPDFMoveRect = value; }
        /// <summary>
        /// 0 until Complete sets it to 1 or Continue sets it to 2; btnClose_Click asks for
        /// confirmation only while it is 0.
        /// </summary>
        public int CloseState { get; set; } = 0;

        public bool IsScalCompleted { get => isScalCompleted; set => isScalCompleted = value; }
        /// <summary>
        /// A positive MaxRectWidth switches the width check on, and the check itself compares
        /// horizontal distances against MaxXWidth.
        /// </summary>
        public double MaxRectWidth { get; set; }
        public double MaxXWidth { get; set; }

        /// <summary>
        /// 绘制完成-不可修改
        /// </summary>
        bool isDrawRectCompleted;
        /// <summary>
        /// Set to true on the first mouse-up after a selection starts, and never reset to false in
        /// this class.
        /// </summary>
        public bool IsDrawRectCompleted { get => isDrawRectCompleted; }

        /// <summary>
        /// 开始绘制
        /// </summary>
        bool isBeginSelectRect;
        Point drawRectStartPoint;
        Point drawRectEndPoint;
        bool isUserDragPDFMoveRect;
        bool isScalCompleted;

        /// <summary>
        /// 开始拖拽
        /// </summary>
        bool isUserDragMoveRect;
        /// <summary>
        /// Full-window rectangle built in Loaded; it is the base geometry for every Exclude
        /// combine.
        /// </summary>
        RectangleGeometry oriRectGeometry;
        /// <summary>
        /// Last pointer position during a whole-rectangle move. It is advanced on every move step,
        /// so each step applies only the increment since the previous one.
        /// </summary>
        Vector vectorDragStart;

        System.Windows.Media.SolidColorBrush rectStroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        /// <summary>
        /// Attached to toolBar in AddDragAction. Its X and Y are written to match Canvas.Left and
        /// Canvas.Top whenever this class repositions the toolbar.
        /// </summary>
        private MouseDragElementBehavior controlDragBehavior = new MouseDragElementBehavior();
        /// <summary>
        /// True from the first handle movement until the next left-button release.
        /// </summary>
        bool isUserDragResize;
        /// <summary>
        /// Last pointer position during a handle drag, used for incremental resize deltas.
        /// </summary>
        Vector dragMoverStart;
        /// <summary>
        /// Last pointer position while the toolbar is dragged.
        /// </summary>
        Vector vectorToolBarStart;
        public bool isScaleOperate = false;
        public LongShootWindow2()
        {
            InitializeComponent();
            this.Closed += MaskProWindow_Closed;
            this.Loaded += MaskWindow_Loaded;
            this.PreviewKeyDown += MaskWindow_PreviewKeyDown;

            globalClick = new GlobalHandler();
            System.Windows.Forms.Application.AddMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler += UserClickLeftButton;
            this.PreviewMouseLeftButtonDown += MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp1;
            this.MouseMove += LongShootWindow_MouseMove;
            // The handle event is static, so one subscription receives movements of every
            // PointControl. Removing before adding keeps this instance from being subscribed
            // twice.
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            PointControl.WhenPointControlMovedHandler += UserDragMove;
        }

        private void LongShootWindow_MouseMove(object sender, MouseEventArgs e)
        {
            // Forwards to the move logic only after selection is complete, and only when the event
            // comes from a Canvas.
            if (isDrawRectCompleted && e.Source is Canvas)
            {
                mainPath_MouseMove(sender, e);
            }
        }

        private void MaskProWindow_Closed(object sender, EventArgs e)
        {
            // Detaches every handler the constructor attached. The static PointControl event would
            // otherwise keep a reference to this closed window and keep calling it.
            this.Closed -= MaskProWindow_Closed;
            this.Loaded -= MaskWindow_Loaded;
            this.PreviewKeyDown -= MaskWindow_PreviewKeyDown;
            System.Windows.Forms.Application.RemoveMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler -= UserClickLeftButton; globalClick = null;
            this.PreviewMouseLeftButtonDown -= MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseLeftButtonUp -= MaskWindow_PreviewMouseLeftButtonUp1;
            this.MouseMove -= LongShootWindow_MouseMove;
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
        }

        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Attaches the drag behavior to the toolbar before any selection exists.
            AddDragAction();

            oriRectGeometry = new RectangleGeometry();
            // Built in Loaded because ActualWidth and ActualHeight are only known after layout.
            // The rectangle extends 100 units below the window height.
            oriRectGeometry.Rect = new Rect(new Point(0, 0), new Point(this.ActualWidth, this.ActualHeight + 100));
            mainPath.Data = oriRectGeometry;
            imageList.ItemsSource = ImageList;

        }

        private void UserClickLeftButton(object sender, MouseEventArgs e)
        {
            // Live redraw applies only between the press that starts a selection and the release
            // that completes it.
            if (isDrawRectCompleted) return;
            if (!isBeginSelectRect) return;

            // Both points are compared in screen coordinates. Example: start at screen X 100,
            // pointer at 700, MaxXWidth 500 gives a distance of 600, so this update is dropped and
            // the rectangle keeps its last allowed width.
            Point screenPoint = this.PointToScreen(e.GetPosition(this));
            Point lastPoint = rootCanvas.PointToScreen(drawRectStartPoint);
            if (MaxRectWidth > 0)
            {
                var dis = Math.Abs(lastPoint.X - screenPoint.X);
                if (dis > MaxXWidth)
                {
                    return;
                }
            }
            drawRectEndPoint = e.GetPosition(rootCanvas);
            if (drawRectEndPoint.X == 7 && drawRectEndPoint.Y == 7)
            {
                return;
            }
            drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
            // Exclude leaves the mask everywhere except inside drawRect, which produces the hole.
            mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

            RefreshTooBarPosion(drawRectEndPoint);
        }

        private void MaskWindow_PreviewMouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {
            // Any release ends a whole-rectangle move, whatever else happens below.
            isUserDragMoveRect = false;
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                isDrawRectCompleted = true;
                isBeginSelectRect = false;
                // Normalizes the corners. Example: start (300,50) and end (100,200) become start
                // (100,50) and end (300,200).
                var minX = Math.Min(drawRectStartPoint.X, drawRectEndPoint.X);
                var minY = Math.Min(drawRectEndPoint.Y, drawRectStartPoint.Y);
                var maxX = Math.Max(drawRectStartPoint.X, drawRectEndPoint.X);
                var maxY = Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y);
                drawRectStartPoint = new Point(minX, minY);
                drawRectEndPoint = new Point(maxX, maxY);

                System.Windows.Point pointStart = rootCanvas.PointToScreen(drawRectStartPoint);
                System.Windows.Point pointEnd = rootCanvas.PointToScreen(drawRectEndPoint);
                // Width and height are taken before clamping so a side that clamping collapses can
                // be restored to its original size.
                double w = Math.Abs(pointStart.X - pointEnd.X);
                double h = Math.Abs(pointStart.Y - pointEnd.Y);
                // Clamps each coordinate of both corners into the range between the left and right
                // PDF corner points.
                if (pointStart.X < PDFLeftScreenCornerPoint.X)
                {
                    pointStart.X = PDFLeftScreenCornerPoint.X;
                }
                if (pointStart.Y < PDFLeftScreenCornerPoint.Y)
                {
                    pointStart.Y = PDFLeftScreenCornerPoint.Y;
                }
                if (pointStart.X > PDFRightScreenCornerPoint.X)
                {
                    pointStart.X = PDFRightScreenCornerPoint.X;
                }
                if (pointStart.Y > PDFRightScreenCornerPoint.Y)
                {
                    pointStart.Y = PDFRightScreenCornerPoint.Y;
                }
                if (pointEnd.X > PDFRightScreenCornerPoint.X)
                {
                    pointEnd.X = PDFRightScreenCornerPoint.X;
                }
                if (pointEnd.Y > PDFRightScreenCornerPoint.Y)
                {
                    pointEnd.Y = PDFRightScreenCornerPoint.Y;
                }

                if (pointEnd.X < PDFLeftScreenCornerPoint.X)
                {
                    pointEnd.X = PDFLeftScreenCornerPoint.X;
                }
                if (pointEnd.Y < PDFLeftScreenCornerPoint.Y)
                {
                    pointEnd.Y = PDFLeftScreenCornerPoint.Y;
                }
                // If clamping made both X values equal, the original width is restored inward from
                // the edge they sit on. Example: left edge X 200, corners at 50 and 150 (w = 100)
                // both clamp to 200, so end X becomes 300.
                if (pointEnd.X == pointStart.X)
                {
                    if (pointEnd.X <= PDFLeftScreenCornerPoint.X)
                    {
                        pointEnd.X = pointEnd.X + w;
                    }
                    else if (pointEnd.X >= PDFRightScreenCornerPoint.X)
                    {
                        pointStart.X = pointStart.X - w;
                    }
                }
                // Same for Y. Corners at or beyond the bottom edge move the start up by h. Any
                // other coincidence grows the end downward, because the else-branch also compares
                // with the bottom corner.
                if (pointEnd.Y == pointStart.Y)
                {
                    if (pointStart.Y >= PDFRightScreenCornerPoint.Y)
                    {
                        pointStart.Y = pointStart.Y - h;
                    }
                    else if (pointEnd.Y <= PDFRightScreenCornerPoint.Y)
                    {
                        pointEnd.Y = pointEnd.Y + h;
                    }
                }
                // Converts the clamped screen points back to rootCanvas coordinates for drawing.
                drawRectStartPoint = rootCanvas.PointFromScreen(pointStart);
                drawRectEndPoint = rootCanvas.PointFromScreen(pointEnd);

                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                RefreshTooBarPosion(drawRectEndPoint);
                toolBar.Visibility = Visibility.Visible;
                // Passing false creates the eight handles. This branch is entered only while
                // isDrawRectCompleted is false, and it sets that flag above, so the handles are
                // created once.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, false);
                mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;
            }
            // Ends a handle resize: handles hidden during the drag reappear and snap to the final
            // rectangle corners and edge midpoints.
            if (isUserDragResize)
            {
                IsPagePointHasValue = false;
                isUserDragResize = false;
                ShowOrHidePointControl(Visibility.Visible);
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
            }
        }
        private void MaskWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point pos = e.GetPosition(rootCanvas);
            // Recorded on every press, so the first move delta is measured from the press point.
            vectorDragStart = new Vector(pos.X, pos.Y);
            // Before completion, a press on the mask Path starts a new selection with a zero-size
            // rectangle at the press point.
            if (!isDrawRectCompleted && e.Source is System.Windows.Shapes.Path)
            {
                isBeginSelectRect = true;
                drawRectStartPoint = e.GetPosition(rootCanvas);
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectStartPoint);
            }
            // After completion, a press that reaches the window from a Canvas starts a
            // whole-rectangle move.
            if (isDrawRectCompleted && e.Source is Canvas)
            {
                isUserDragMoveRect = true;
            }
        }
        /// <summary>
        /// 开始拖拽
        /// </summary>
        private void mainPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a move only once the selection is complete, and marks the event handled so it
            // is not routed further.
            if (!isDrawRectCompleted) return;
            isUserDragMoveRect = true;
            e.Handled = true;
        }
        private void mainPath_MouseMove(object sender, MouseEventArgs e)
        {
            if (isUserDragMoveRect && e.LeftButton == MouseButtonState.Pressed)
            {
                IsPagePointHasValue = false;
                var posB = e.GetPosition(rootCanvas);
                Vector vector = new Vector(posB.X, posB.Y);
                // vectorResult is previous minus current, so subtracting it moves the rectangle by
                // the pointer delta. Example: previous (100,100), current (110,95) gives (-10,5),
                // shifting the rectangle +10 in X and -5 in Y.
                var vectorResult = Vector.Subtract(vectorDragStart, vector);
                // The anchor advances before the bounds check, so a step rejected below is not
                // applied later.
                vectorDragStart = vector;
                var p = new Point(drawRectStartPoint.X - vectorResult.X, DrawRectStartPoint.Y - vectorResult.Y);
                System.Windows.Point pointStart = rootCanvas.PointToScreen(p);
                p = new Point(drawRectEndPoint.X - vectorResult.X, drawRectEndPoint.Y - vectorResult.Y);
                System.Windows.Point pointEnd = rootCanvas.PointToScreen(p);

                // The step is rejected if either moved corner would leave the PDF screen box, so
                // the rectangle stops at the edge rather than being clamped.
                if (pointStart.X < PDFLeftScreenCornerPoint.X || pointStart.Y < PDFLeftScreenCornerPoint.Y ||
                    pointStart.X > PDFRightScreenCornerPoint.X || pointStart.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }
                if (pointEnd.X < PDFLeftScreenCornerPoint.X || pointEnd.Y < PDFLeftScreenCornerPoint.Y ||
                    pointEnd.X > PDFRightScreenCornerPoint.X || pointEnd.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }

                drawRectStartPoint.X = drawRectStartPoint.X - vectorResult.X;
                drawRectStartPoint.Y = drawRectStartPoint.Y - vectorResult.Y;
                drawRectEndPoint.X = drawRectEndPoint.X - vectorResult.X;
                drawRectEndPoint.Y = drawRectEndPoint.Y - vectorResult.Y;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                RefreshTooBarPosion(drawRectEndPoint);
                // true moves the existing handles along with the rectangle.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
            }
        }
        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes directly, without the confirmation that btnClose_Click shows.
                Close();
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove moves the whole window while the left button stays down.
                this.DragMove();
            }
        }

        private void btn_Complete_Click(object sender, RoutedEventArgs e)
        {
            // Complete is allowed with either a drawn rectangle or images already in ImageList;
            // Continue requires a drawn rectangle.
            if (!isDrawRectCompleted && ImageList.Count == 0)
            {
                CustomMessageBox.Info("请先选择截图区域", "确定", "", this, WindowStartupLocation.CenterOwner);
                return;
            }
            // 截长图  
            Task.Factory.StartNew(() =>
            {
                // The worker thread only queues work for the dispatcher. The two operations run on
                // the UI thread in order, so the cover is shown and the toolbar and handles are
                // hidden before the export callback runs.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    coverUc.Visibility = Visibility.Visible;
                    toolBar.Visibility = Visibility.Hidden;
                    ShowOrHidePointControl(Visibility.Collapsed);
                }));
                // Written from the worker thread; a nonzero value makes a later close skip the
                // confirmation and keep ImageList.
                CloseState = 1;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    System.Windows.Point pointStart = rootCanvas.PointToScreen(drawRectStartPoint);
                    System.Windows.Point pointEnd = rootCanvas.PointToScreen(drawRectEndPoint);
                    ExportPdfToPng7ClipHandler?.Invoke(this, 5);
                }));
            });
        }

        private void btn_Continue_Click(object sender, RoutedEventArgs e)
        {
            // Unlike Complete, images alone are not enough here.
            if (!isDrawRectCompleted)
            {
                CustomMessageBox.Info("请先选择截图区域", "确定", "", this, WindowStartupLocation.CenterOwner);
                return;
            }
            // 截长图  
            Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    coverUc.Visibility = Visibility.Visible;
                    toolBar.Visibility = Visibility.Hidden;
                    ShowOrHidePointControl(Visibility.Collapsed);
                }));
                // 2 marks the Continue path; otherwise this follows the same sequence as Complete.
                CloseState = 2;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ExportPdfToPng7ClipHandler?.Invoke(this, 5);
                }));
            });
        }
        /// <summary>
        /// The loading cover is hidden and the canvas shown first, then the close path runs. It
        /// asks for confirmation only while CloseState is 0.
        /// </summary>
        public void ClearWindow()
        {
            ShowLoading(false);
            btnClose_Click(null, null);
        }

        private void UserDragMove(object o, MouseEventArgs e)
        {
            // Any exception thrown during a resize step is swallowed, leaving the rectangle at its
            // last applied state.
            try
            {
                // Cleared on every handle event, even when the button is not pressed.
                IsPagePointHasValue = false;
                if (e.LeftButton != MouseButtonState.Pressed) { return; }
                // Because the event is static, the sender is checked to be a PointControl; its
                // PosionType decides which edges move.
                if (o is SELMELIO.Magnifier.SpotLight.UserControls.PointControl)
                {
                    SELMELIO.Magnifier.SpotLight.UserControls.PointControl pointControl = o as SELMELIO.Magnifier.SpotLight.UserControls.PointControl;
                    if (pointControl == null) { return; }
                    var po = e.GetPosition(rootCanvas);
                    System.Windows.Point pointStart = rootCanvas.PointToScreen(po);
                    // The step is dropped while the pointer is outside the PDF screen box.
                    if (pointStart.X < PDFLeftScreenCornerPoint.X || pointStart.Y < PDFLeftScreenCornerPoint.Y ||
                        pointStart.X > PDFRightScreenCornerPoint.X || pointStart.Y > PDFRightScreenCornerPoint.Y)
                    {
                        return;
                    }
                    // On the first event of a drag, the handles are hidden and dragMoverStart is
                    // seeded with the current position, so the first delta is zero.
                    if (!isUserDragResize) { ShowOrHidePointControl(Visibility.Collapsed); }
                    var posB = e.GetPosition(rootCanvas);
                    if (!isUserDragResize) { dragMoverStart = new Vector(po.X, po.Y); }
                    isUserDragResize = true;
                    Vector vector = new Vector(posB.X, posB.Y);
                    // Here the delta is current minus previous, the opposite sign from the move
                    // handler, so it is added to the edges.
                    var vectorResult = Vector.Subtract(vector, dragMoverStart);
                    dragMoverStart = vector;
                    bool isTooWide = false;
                    // Corners change both axes and middles change one. Top and left edges live in
                    // drawRectStartPoint, bottom and right edges in drawRectEndPoint.
                    // RightTopCorner therefore changes start.Y and end.X, and LeftBottomCorner
                    // changes start.X and end.Y.
                    switch (pointControl.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            if (MaxRectWidth > 0)
                            {
                                // Width checks test the width the rectangle would have after the
                                // step. Example: start X 100, end X 400, delta +50 on a right
                                // handle, MaxXWidth 320: |100-400-50| = 350 > 320, so the step is
                                // refused.
                                if (Math.Abs(drawRectStartPoint.X + vectorResult.X - drawRectEndPoint.X) > MaxXWidth)
                                {
                                    isTooWide = true;
                                    return;
                                }
                            }
                            drawRectStartPoint = new Point(drawRectStartPoint.X + vectorResult.X, drawRectStartPoint.Y + vectorResult.Y);
                            break;
                        case PointControlPosionEnum.TopMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + vectorResult.Y);
                            break;
                        case PointControlPosionEnum.RightTopCorner:
                            if (MaxRectWidth > 0)
                            {
                                if (Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X - vectorResult.X) > MaxXWidth)
                                {
                                    isTooWide = true;
                                    return;
                                }
                            }
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + vectorResult.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X + vectorResult.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightMiddle:
                            if (MaxRectWidth > 0)
                            {
                                if (Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X - vectorResult.X) > MaxXWidth)
                                {
                                    isTooWide = true;
                                    return;
                                }
                            }
                            drawRectEndPoint = new Point(drawRectEndPoint.X + vectorResult.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightBottomCorner:
                            if (MaxRectWidth > 0)
                            {
                                if (Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X - vectorResult.X) > MaxXWidth)
                                {
                                    isTooWide = true;
                                    return;
                                }
                            }
                            drawRectEndPoint = new Point(drawRectEndPoint.X + vectorResult.X, drawRectEndPoint.Y + vectorResult.Y);
                            break;
                        case PointControlPosionEnum.BottomMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + vectorResult.Y);
                            break;
                        case PointControlPosionEnum.LeftBottomCorner:
                            if (MaxRectWidth > 0)
                            {
                                if (Math.Abs(drawRectStartPoint.X + vectorResult.X - drawRectEndPoint.X) > MaxXWidth)
                                {
                                    isTooWide = true;
                                    return;
                                }
                            }
                            drawRectStartPoint = new Point(drawRectStartPoint.X + vectorResult.X, drawRectStartPoint.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + vectorResult.Y);
                            break;
                        case PointControlPosionEnum.LeftMiddle:
                            if (MaxRectWidth > 0)
                            {
                                if (Math.Abs(drawRectStartPoint.X + vectorResult.X - drawRectEndPoint.X) > MaxXWidth)
                                {
                                    isTooWide = true;
                                    return;
                                }
                            }
                            drawRectStartPoint = new Point(drawRectStartPoint.X + vectorResult.X, drawRectStartPoint.Y);
                            break;
                        default:
                            break;
                    }
                    if (isTooWide == true)
                    {
                        return;
                    }
                    // Only the mask and toolbar follow during the drag; the handles stay hidden
                    // and are repositioned on mouse-up.
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);

                    RefreshTooBarPosion(drawRectEndPoint);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Changes Opacity rather than Visibility, so hidden handles keep their layout place and
        /// still take part in WPF hit-testing. Any value other than Visible gives opacity 0.
        /// </summary>
        public void ShowOrHidePointControl(Visibility visibility = Visibility.Visible)
        {
            if (pointControlLeftTop == null || pointControlTop == null || pointControlRightTop == null || pointControlRight == null ||
                pointControlBottomRight == null || pointControlBottom == null || pointControlBottomLeft == null || pointControlLeft == null)
            {
                return;
            }
            pointControlLeftTop.Opacity = pointControlTop.Opacity = pointControlRightTop.Opacity
                = pointControlRight.Opacity = pointControlBottomRight.Opacity = pointControlBottom.Opacity
                = pointControlBottomLeft.Opacity = pointControlLeft.Opacity = visibility == Visibility.Visible ? 1 : 0;
        }

        private void RefreshTooBarPosion(Point point)
        {
            // x holds the toolbar's Top and y its Left in this method.
            double x = (double)toolBar.GetValue(Canvas.TopProperty);
            double y = (double)toolBar.GetValue(Canvas.LeftProperty);
            // Aligns the toolbar's bottom with the rectangle's bottom, or pins it at Top 5 if that
            // would go above the canvas. Example: bottom 400, toolbar height 40 gives Top 360.
            if (Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) - toolBar.ActualHeight < 0)
            {
                toolBar.SetValue(Canvas.TopProperty, 5.0);
                x = 5;
            }
            else
            {
                x = Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) - toolBar.ActualHeight;
                toolBar.SetValue(Canvas.TopProperty, x);
            }
            controlDragBehavior.Y = x;
            // Places the toolbar 5 units right of the rectangle's right edge, capped at the
            // work-area width. Example: toolbar width 200, work area 1920: right edge 900 gives
            // 905; right edge 1800 gives 1720. If the right edge is not wider than the toolbar,
            // Left is 100.
            double left = Math.Max(drawRectEndPoint.X, drawRectStartPoint.X);
            if (left - toolBar.ActualWidth <= 0)
            {
                left = 100;
            }
            else
            {
                left += 5;
                if (left + toolBar.ActualWidth > SystemParameters.WorkArea.Width)
                {
                    left = SystemParameters.WorkArea.Width - toolBar.ActualWidth;
                }
            }

            toolBar.SetValue(Canvas.LeftProperty, left);
            // Keeps the behavior's stored position equal to the Canvas position just written.
            controlDragBehavior.X = left;
            x = (double)toolBar.GetValue(Canvas.TopProperty);
            y = (double)toolBar.GetValue(Canvas.LeftProperty);
        }

        private void AddOrUpdateDragPointControls(double minx, double miny, double maxx, double maxy, bool isUpdate = true)
        {
            // Corners plus edge midpoints. Example: (100,50)-(300,250) gives TopMiddle (200,50),
            // RightMiddle (300,150), BottomMiddle (200,250) and LeftMiddle (100,150).
            Point lt = new Point(minx, miny);
            Point ltMiddle = new Point(minx + (maxx - minx) / 2, miny);
            Point rt = new Point(maxx, miny);
            Point rtMiddle = new Point(maxx, miny + (maxy - miny) / 2);
            Point rb = new Point(maxx, maxy);
            Point rbMiddle = new Point(minx + (maxx - minx) / 2, maxy);
            Point lb = new Point(minx, maxy);
            Point lbMiddle = new Point(minx, miny + (maxy - miny) / 2);
            // false adds eight new controls to rootCanvas and repoints the fields at them; true
            // only moves the existing ones.
            if (!isUpdate)
            {
                AddPC(lt, PointControlPosionEnum.LeftTopCorner);
                AddPC(ltMiddle, PointControlPosionEnum.TopMiddle);
                AddPC(rt, PointControlPosionEnum.RightTopCorner);
                AddPC(rtMiddle, PointControlPosionEnum.RightMiddle);
                AddPC(rb, PointControlPosionEnum.RightBottomCorner);
                AddPC(rbMiddle, PointControlPosionEnum.BottomMiddle);
                AddPC(lb, PointControlPosionEnum.LeftBottomCorner);
                AddPC(lbMiddle, PointControlPosionEnum.LeftMiddle);
            }
            else
            {
                UpdatePC(pointControlLeftTop, lt, PointControlPosionEnum.LeftTopCorner);
                UpdatePC(pointControlTop, ltMiddle, PointControlPosionEnum.TopMiddle);
                UpdatePC(pointControlRightTop, rt, PointControlPosionEnum.RightTopCorner);
                UpdatePC(pointControlRight, rtMiddle, PointControlPosionEnum.RightMiddle);
                UpdatePC(pointControlBottomRight, rb, PointControlPosionEnum.RightBottomCorner);
                UpdatePC(pointControlBottom, rbMiddle, PointControlPosionEnum.BottomMiddle);
                UpdatePC(pointControlBottomLeft, lb, PointControlPosionEnum.LeftBottomCorner);
                UpdatePC(pointControlLeft, lbMiddle, PointControlPosionEnum.LeftMiddle);
            }
        }

        private void AddPC(Point point, PointControlPosionEnum posionTypee)
        {
            SELMELIO.Magnifier.SpotLight.UserControls.PointControl control = new SELMELIO.Magnifier.SpotLight.UserControls.PointControl();
            // Gives the handle a very high ZIndex within rootCanvas.
            control.SetValue(Panel.ZIndexProperty, 999999);
            ControlDragBehavior behaviorControl = new ControlDragBehavior();
            // The handle gets its own ControlDragBehavior instance.
            Interaction.GetBehaviors(control).Add(behaviorControl);
            control.Height = 10;
            control.Width = 10;
            control.ControlPoint = point;
            control.PosionType = posionTypee;
            // The handle is 10 by 10, so offsetting by 5 centres it on its control point.
            control.SetValue(Canvas.LeftProperty, control.ControlPoint.X - 5);
            control.SetValue(Canvas.TopProperty, control.ControlPoint.Y - 5);
            rootCanvas.Children.Add(control);
            // Stores the control in the field for its position, which later UpdatePC and
            // ShowOrHidePointControl calls use.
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
        private void UpdatePC(PointControl pointControl, Point point, PointControlPosionEnum posionTypee)
        {
            try
            {
                // Handles not yet created are skipped, and any exception while repositioning is
                // swallowed.
                if (pointControl == null) return;
                pointControl.ControlPoint = point;
                pointControl.PosionType = posionTypee;
                pointControl.SetValue(Canvas.LeftProperty, pointControl.ControlPoint.X - 5);
                pointControl.SetValue(Canvas.TopProperty, pointControl.ControlPoint.Y - 5);
            }
            catch (Exception ex)
            {
            }
        }
        private void DelFile(string strFilePath)
        {
            try
            {
                // Missing paths and empty strings are ignored; any failure while deleting is
                // swallowed.
                if (string.IsNullOrEmpty(strFilePath)) return;
                if (!File.Exists(strFilePath)) return;
                FileInfo fileInfo = new FileInfo(strFilePath);
                if (fileInfo == null) return;
                // Resetting the attributes to Normal clears ReadOnly, which would otherwise make
                // FileInfo.Delete throw.
                fileInfo.Attributes = FileAttributes.Normal;
                fileInfo.Delete();
            }
            catch
            {

            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // With CloseState 0 the user must confirm; declining keeps the window open, and
            // confirming clears ImageList before closing. Any other state closes at once and
            // leaves ImageList as it is.
            if (CloseState == 0)
            {
                var request = CustomMessageBox.Question("是否清除尚未保存的缓存数据?", "是", "否", this, WindowStartupLocation.CenterOwner);
                if (!request)
                {
                    return;
                }
                ImageList.Clear();
            }
            this.Close();
        }
        private void btnLeftPage_Click(object sender, RoutedEventArgs e)
        {
            TurnPageHandler?.Invoke(false);
        }
        private void btnRightPage_Click(object sender, RoutedEventArgs e)
        {
            TurnPageHandler?.Invoke(true);
        }
        private void AddDragAction()
        {
            controlDragBehavior.DragFinished += MouseDragElementBehavior_DragFinished;
            controlDragBehavior.Dragging += MouseDragElementBehavior_Dragging;
            controlDragBehavior.DragBegun += MouseDragElementBehavior_DragBegun;
            // Keeps the dragged toolbar inside its parent's bounds.
            controlDragBehavior.ConstrainToParentBounds = true;

            Interaction.GetBehaviors(toolBar).Add(controlDragBehavior);
        }
        private void MouseDragElementBehavior_DragBegun(object sender, MouseEventArgs e)
        {
            Point pos = e.GetPosition(rootCanvas);
            // Seeds the incremental toolbar delta with the press position.
            vectorToolBarStart = new Vector(pos.X, pos.Y);
            e.Handled = true;
        }

        private void MouseDragElementBehavior_Dragging(object sender, MouseEventArgs e)
        {
            lock (dragMoveLocker)
            {
                // Marked handled first, so even rejected moves are consumed.
                e.Handled = true;
                if (e.LeftButton != MouseButtonState.Pressed) return;
                Point pos = e.GetPosition(rootCanvas);
                System.Windows.Point pos2 = rootCanvas.PointToScreen(pos);
                // Ignores moves whose screen X reaches the work-area width, or where the toolbar's
                // bottom would reach the work-area height.
                if (pos2.X >= SystemParameters.WorkArea.Width || pos2.Y + toolBar.ActualHeight >= SystemParameters.WorkArea.Height)
                {
                    return;
                }
                Vector vector = new Vector(pos.X, pos.Y);
                // previous minus current, subtracted from Top and Left, so the toolbar follows the
                // pointer by the same delta.
                var vectorResult = Vector.Subtract(vectorToolBarStart, vector);
                vectorToolBarStart = vector;
                double top = (double)toolBar.GetValue(Canvas.TopProperty);
                double left = (double)toolBar.GetValue(Canvas.LeftProperty);
                top = top - vectorResult.Y;
                left = left - vectorResult.X;
                toolBar.SetValue(Canvas.TopProperty, top);
                toolBar.SetValue(Canvas.LeftProperty, left);
                controlDragBehavior.Y = top;
                // Mirrors the new position into the behavior's X and Y.
                controlDragBehavior.X = left;
            }
        }

        private void MouseDragElementBehavior_DragFinished(object sender, MouseEventArgs e)
        {
            double top = (double)toolBar.GetValue(Canvas.TopProperty);
            double left = (double)toolBar.GetValue(Canvas.LeftProperty);
            // Only marks the event handled; the top and left values read above are not used.
            e.Handled = true;
        }

        public void ShowLoading(bool v)
        {
            // true shows the cover and collapses the canvas; false does the reverse, as
            // ClearWindow does before closing.
            this.rootCanvas.Visibility = v ? Visibility.Collapsed : Visibility.Visible;
            coverUc.Visibility = v ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
