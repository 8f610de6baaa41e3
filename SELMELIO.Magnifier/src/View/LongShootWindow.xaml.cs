/*
 * Lets the user drag out a capture rectangle on a full-window mask and split it into screen-shaped
 * strips. Each strip is then handed to outside zoom code in turn, and the visible area is captured
 * into a temporary JPEG after each step. The selection corners (drawRectStartPoint and
 * drawRectEndPoint, in rootCanvas coordinates) are shared state: mouse-down starts the selection,
 * the global drag handler stretches it, mouse-up normalizes and clamps it and builds the strips
 * and eight resize handles. After that, canvas drags move it and handle drags resize it. Complete
 * or Continue runs ScaleRect, which walks the strips on a background thread and waits on
 * IsScalCompleted and isStart. MoveSpotWindow clears isStart, and once all images exist it merges,
 * saves or closes according to CloseState.
 */
using SELMELIO.Controls.Adorners;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Microsoft.Expression.Interactivity.Layout;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Image = System.Drawing.Image;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// LongShootWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LongShootWindow : Window
    {
        #region Fields && properties && constructors

        /// <summary>
        /// 是否来自于文档页
        /// </summary>
        public bool IsPagePointHasValue { get; set; }

        /// <summary>
        /// Copied from each strip in ScaleRect just before the zoom event is raised for that strip,
        /// so outside handlers can read the current strip's page coordinates here.
        /// </summary>
        public double PageLeftPointX { get; set; }
        public double PageLeftPointY { get; set; }
        public double PageRightPointX { get; set; }
        public double PageRightPointY { get; set; }

        public int CurrentPageIndex { get; set; }
        public int RightPageIndex { get; set; }

        //第一次选取的矩形框起点
        private bool isDrawRectCompleted = false;
        /// <summary>
        /// Set by a left press on the mask Path while no selection has been completed, and cleared
        /// on mouse-up. While it is set, UserClickLeftButton keeps stretching the rectangle.
        /// </summary>
        private bool isBeginSelectRect = false;
        private Point drawRectStartPoint = new Point();
        private Point drawRectEndPoint = new Point();

        /// <summary>
        /// Read-only views of the selection corners in rootCanvas coordinates. After the first
        /// mouse-up they hold the top-left and bottom-right corners, clamped into the PDF screen
        /// area.
        /// </summary>
        public Point DrawRectStartPoint
        {
            get { return drawRectStartPoint; }
            private set
            {
                drawRectStartPoint = value;
            }
        }

        public Point DrawRectEndPoint
        {
            get { return drawRectEndPoint; }
            private set
            {
                drawRectEndPoint = value;
            }
        }
        private bool isUserDragPDFMoveRect = false;
        public bool IsUserDragPDFMove
        {
            get { return isUserDragPDFMoveRect; }
            private set
            {
                isUserDragPDFMoveRect = value;
            }
        }
        /// <summary>
        /// 默认 0 完成 1  继续 2
        /// </summary>
        public int CloseState { get; set; }
        /// <summary>
        /// Backing flag that ScaleRect clears before each strip and then polls every 100 ms. The
        /// next step of the strip sequence waits until something sets IsScalCompleted to true.
        /// </summary>
        private bool isScalCompleted = false;
        public bool IsScalCompleted
        {
            get
            {
                return isScalCompleted;
            }
            set
            {
                isScalCompleted = value;
            }
        }
        //单个矩形的高度
        public double SingleRectHeight
        {
            get;
            private set;
        }
        /// <summary>
        /// Height of the shorter final strip when the selection height is not a whole multiple of
        /// SingleRectHeight; zero when every strip is full height.
        /// </summary>
        public double LastRectHeith
        {
            get;
            private set;
        }
        /// <summary>
        /// Full-window rectangle, 100 units taller than the window. The selection is cut out of it
        /// with GeometryCombineMode.Exclude, so mainPath shows a mask with a hole.
        /// </summary>
        RectangleGeometry oriRectGeometry = null;
        private RectangleGeometry drawRect = new RectangleGeometry();//当前正在绘制的选择框
        //切分矩形总的数量
        public int TotalRectCount { get; private set; } = 1;
        //PDF页的X轴宽度
        public double MaxRectWidth { get; set; }
        /// <summary>
        /// Largest allowed horizontal span of the selection. The selection and resize code only
        /// enforces it when MaxRectWidth is positive.
        /// </summary>
        public double MaxXWidth { get; set; }
        //实际滚动页数量
        public int ImageCount
        {
            get; set;
        }
        public int FontSize { get; set; } = 12;
        //工作区宽高比
        public double HWScale { get; set; } = 1;
        //对滚图片对象
        public ObservableCollection<ImageEntity> ImageList = new ObservableCollection<ImageEntity>();
        //用户触发切换文档页事件
        public Action<bool> TurnPageHandler = null;
        //用户触发区域缩放事件
        public System.EventHandler<FullScreenEventArgs> WhenUserClickZoomInHandler = null;
        //重新打开遮罩
        public Action<double, double, ObservableCollection<ImageEntity>> ReOpenMaskWindowHandler = null;
        public Func<LongShootWindow, Point, Point, bool> CheckUserSelectWidthValueHandler = null;
        public System.Action<bool> UserDragPdfMove = null;

        public Action ShowModelMoveCompleted = null;
        //选取区域在屏幕上的左上角起点位置
        public System.Drawing.Point PDFLeftScreenCornerPoint = new System.Drawing.Point(0, 0);
        //选取区域在屏幕上的右下角终点位置
        public System.Drawing.Point PDFRightScreenCornerPoint = new System.Drawing.Point(0, 0);

        /// <summary>
        /// 当矩形显示后再次更改矩形大小，自动移动到最中间
        /// </summary>
        public Action<LongShootWindow, Point, Point> MoveCenterHandler = null;
        /// <summary>
        /// Receives this window and the path of the vertically merged JPEG once a Complete run has
        /// merged the captured images.
        /// </summary>
        public Action<LongShootWindow, string> SaveAction = null;
        SolidColorBrush rectStroke = new SolidColorBrush(Colors.Red);//花刷规定绘制颜色
        /// <summary>
        /// One item per red strip drawn by DrawRectTag. Each item's Start and End are in mainCanvas
        /// coordinates, and ScaleRect walks this list in order.
        /// </summary>
        public List<InkCanvasChildItem> UserPaintObjects = new List<InkCanvasChildItem>();
        public Action PlayCompleted = null;
        /// <summary>
        /// True on the UI thread from the moment a strip's zoom event is raised until its
        /// center-move callback is invoked.
        /// </summary>
        public bool isScaleOperate = false;
        /// <summary>
        /// Message filter registered in the constructor. Its WhenUserDragedHandler feeds pointer
        /// positions to UserClickLeftButton while the first selection is being drawn.
        /// </summary>
        private GlobalHandler globalClick;
        /// <summary>
        /// True from the first handle move of a resize until the next left mouse-up. It decides
        /// whether handles are hidden and whether dragMoverStart is reseeded.
        /// </summary>
        private bool isUserDragResize = false;
        /// <summary>
        /// Last pointer position in rootCanvas coordinates for moving the whole selection. It is
        /// reset on every left press, so each move starts from the press point.
        /// </summary>
        private Vector vectorDragStart;
        /// <summary>
        /// Last pointer position for handle resizing, advanced on every accepted or rejected handle
        /// move.
        /// </summary>
        private Vector dragMoverStart;
        /// <summary>
        /// Drag behavior attached to toolBar. Its X and Y are kept equal to the toolbar's Canvas
        /// position whenever code moves the toolbar.
        /// </summary>
        MouseDragElementBehavior controlDragBehavior = new MouseDragElementBehavior();
        /// <summary>
        /// Static lock object, so toolbar drag updates in every instance of this window are
        /// serialized through one lock.
        /// </summary>
        private static object dragMoveLocker = new object();
        /// <summary>
        /// Set by a left press on a Canvas after the selection exists and cleared on every left
        /// mouse-up. mainPath_MouseMove only moves the selection while it is set.
        /// </summary>
        private bool isUserDragMoveRect = false;
        /// <summary>
        /// Set by the ScaleRect loop before each strip and cleared by MoveSpotWindow after the
        /// capture. The loop spins until it is cleared, so only one strip is handled at a time.
        /// </summary>
        private bool isStart = false;
        public bool isCallMove=false;
        public bool isCallMoveStep3 = false;
        #endregion
        #region Add DragAction
        /// <summary>
        /// 添加拖拽事件
        /// </summary>

        private void AddDragAction()
        {
            // Hooks the toolbar drag events. The behavior is attached last, after its handlers and
            // bounds setting are in place.
            controlDragBehavior.DragFinished += new MouseEventHandler(MouseDragElementBehavior_DragFinished);
            controlDragBehavior.Dragging += new MouseEventHandler(MouseDragElementBehavior_Dragging);
            controlDragBehavior.DragBegun += new MouseEventHandler(MouseDragElementBehavior_DragBegun);
            // Keeps the behavior's own movement inside the toolbar's parent. The manual Canvas
            // updates in the Dragging handler add their own screen-bounds check.
            controlDragBehavior.ConstrainToParentBounds = true;
            Interaction.GetBehaviors(toolBar).Add(controlDragBehavior);
        }
        Vector vectorToolBarStart;
        /// <summary>
        /// Records where the toolbar drag started in rootCanvas coordinates, so the first Dragging
        /// call can compute a delta.
        /// </summary>
        private void MouseDragElementBehavior_DragBegun(object sender, MouseEventArgs e)
        {
            Point posO = e.GetPosition(rootCanvas);

            vectorToolBarStart = new Vector(posO.X, posO.Y);
            e.Handled = true;
        }
        /// <summary>
        /// Moves the toolbar by the pointer delta since the last call. For example, a pointer
        /// moving from (100,50) to (110,45) shifts Canvas.Left by +10 and Canvas.Top by -5.
        /// </summary>
        private void MouseDragElementBehavior_Dragging(object sender, MouseEventArgs e)
        {
            lock (dragMoveLocker)
            {
                e.Handled = true;
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }
                Point pos = e.GetPosition(rootCanvas);
                Point posScreen = rootCanvas.PointToScreen(pos);
                // Ignores pointer positions whose screen X reaches the work-area width, or where
                // the toolbar's bottom would reach the work-area height. The start vector is not
                // advanced here, so the next accepted move includes the skipped distance.
                if (posScreen.X >= SystemParameters.WorkArea.Width || posScreen.Y + toolBar.ActualHeight >= SystemParameters.WorkArea.Height)
                {
                    return;
                }

                Vector curVector = new Vector(pos.X, pos.Y);

                // A zero delta changes nothing, so the Canvas properties are not rewritten.
                if (vectorToolBarStart.X == curVector.X && vectorToolBarStart.Y == curVector.Y)
                {
                    return;
                }
                else
                {
                    // Delta is start minus current, so it is subtracted from Top and Left below to
                    // move the toolbar in the pointer's direction.
                    Vector dragVector = Vector.Subtract(vectorToolBarStart, curVector);

                    vectorToolBarStart = curVector;

                    double tranlatedTop = (double)toolBar.GetValue(Canvas.TopProperty);
                    double tranlatedLeft = (double)toolBar.GetValue(Canvas.LeftProperty);

                    tranlatedTop -= dragVector.Y;
                    tranlatedLeft -= dragVector.X;


                    toolBar.SetValue(Canvas.TopProperty, tranlatedTop);
                    toolBar.SetValue(Canvas.LeftProperty, tranlatedLeft);
                    // Keeps the behavior's stored offsets equal to the Canvas position just set,
                    // so the behavior does not pull the toolbar back to an older offset.
                    controlDragBehavior.Y = tranlatedTop;
                    controlDragBehavior.X = tranlatedLeft;
                }
            }
        }
        /// <summary>
        /// Ends a toolbar drag and only writes the final Left and Top to the console; the position
        /// was already applied while dragging.
        /// </summary>
        private void MouseDragElementBehavior_DragFinished(object sender, MouseEventArgs e)
        {
            double frameControl1Top = (double)toolBar.GetValue(Canvas.TopProperty);
            double frameControlLeft = (double)toolBar.GetValue(Canvas.LeftProperty);
            System.Console.WriteLine(string.Format("MouseDragElementBehavior_DragFinished before left:{0} top:{1}", frameControlLeft, frameControl1Top));
            e.Handled = true;
        }

        #endregion
        #region ZOOM
        /// <summary>
        /// Wires window input, the global drag filter and the static PointControl move event. The
        /// Closed handler undoes all of this.
        /// </summary>
        public LongShootWindow()
        {
            InitializeComponent();
            this.Closed += MaskProWindow_Closed;
            this.Loaded += MaskWindow_Loaded;
            this.PreviewKeyDown += MaskWindow_PreviewKeyDown;
            globalClick = new GlobalHandler();
            // Adds the filter to the Windows Forms application message filters, so its drag
            // notifications reach UserClickLeftButton.
            System.Windows.Forms.Application.AddMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler += UserClickLeftButton;
            this.PreviewMouseLeftButtonDown += MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp1;
            this.MouseMove += LongShootWindow_MouseMove;
            // Removing before adding keeps this instance from being subscribed twice to the static
            // event.
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            PointControl.WhenPointControlMovedHandler += UserDragMove;
        }

        /// <summary>
        /// Forwards mouse moves over a Canvas to the selection-move logic, but only after the first
        /// selection is complete.
        /// </summary>
        private void LongShootWindow_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDrawRectCompleted)
            {
                if (e.Source is Canvas)
                {
                    mainPath_MouseMove(sender, e);
                }
            }
        }

        /// <summary>
        /// Detaches every handler attached in the constructor and Loaded, and removes the message
        /// filter.
        /// </summary>
        private void MaskProWindow_Closed(object sender, EventArgs e)
        {
            this.Closed -= MaskProWindow_Closed;
            this.Loaded -= MaskWindow_Loaded;
            this.PreviewKeyDown -= MaskWindow_PreviewKeyDown;
            System.Windows.Forms.Application.RemoveMessageFilter(globalClick);
            globalClick.WhenUserDragedHandler -= UserClickLeftButton;
            globalClick = null;
            this.PreviewMouseLeftButtonDown -= MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseLeftButtonUp -= MaskWindow_PreviewMouseLeftButtonUp1;
            this.MouseMove -= LongShootWindow_MouseMove;
            // The event is static, so leaving this handler attached would keep the closed window
            // reachable and still reacting to handle drags.
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
        }

        /// <summary>
        /// Runs once the window has its size. It sets up toolbar dragging, the screen aspect ratio,
        /// the full mask and the image list binding.
        /// </summary>
        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            AddDragAction();
            // Work-area width over height, for example 1920 / 1040 ≈ 1.846. DrawRectTag divides
            // the selection width by this to get strip height, so each strip has the screen's
            // shape.
            HWScale = SystemParameters.WorkArea.Width / SystemParameters.WorkArea.Height;
            oriRectGeometry = new RectangleGeometry();
            // The mask starts as a plain full-window rectangle with no hole until a selection is
            // drawn.
            oriRectGeometry.Rect = new Rect(new Point(0, 0), new Point(ActualWidth, ActualHeight + 100));
            mainPath.Data = oriRectGeometry;
            imageList.ItemsSource = ImageList;
        }
        /// <summary>
        /// 鼠标抬起状态下 修改绘图轨迹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserClickLeftButton(object sender, MouseEventArgs e)
        {
            // Only stretches the rectangle while a selection is being drawn. After completion,
            // drags move or resize the selection instead.
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                var point = this.PointToScreen(e.GetPosition(this));
                var pointt = rootCanvas.PointToScreen(drawRectStartPoint);
                // Rejects the new point when its screen X is farther than MaxXWidth from the start
                // point's screen X; the rectangle keeps its last accepted size.
                if (MaxRectWidth > 0 && Math.Abs(pointt.X - point.X) > MaxXWidth)
                {
                    return;
                }
                drawRectEndPoint = e.GetPosition(rootCanvas);
                // The end point is already stored before this check, so an exact (7,7) still
                // becomes the stored corner; only the redraw is skipped.
                if (drawRectEndPoint.X == 7 && drawRectEndPoint.Y == 7)
                {
                    return;
                }
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                // Cuts the current rectangle out of the full mask so the selected area shows
                // through.
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                // Keeps the toolbar beside the selection's bottom-right corner as it grows, though
                // the toolbar stays hidden until mouse-up.
                RefreshTooBarPosion(drawRectEndPoint);

            }
        }

        private void MaskWindow_PreviewMouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {
            // Any left release ends a selection move, whichever mode was active.
            isUserDragMoveRect = false;

            // Completes the first selection. This block runs only once per window because
            // isDrawRectCompleted is never cleared in this file.
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                isDrawRectCompleted = true;
                isBeginSelectRect = false;
                // Normalizes the corners so the start point is top-left and the end point
                // bottom-right, whichever way the user dragged.
                double xRight = Math.Min(drawRectStartPoint.X, drawRectEndPoint.X);//使用反向拉取的鼠标点
                double yRight = Math.Min(drawRectEndPoint.Y, drawRectStartPoint.Y);//使用反向拉取的鼠标点
                Point pointLeft = new Point(xRight, yRight);
                double xMax = Math.Max(drawRectStartPoint.X, drawRectEndPoint.X);//使用反向拉取的鼠标点
                double yMax = Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y);//使用反向拉取的鼠标点
                Point pointMax = new Point(xMax, yMax);
                drawRectStartPoint = pointLeft;
                drawRectEndPoint = pointMax;
                Point screenDrawStartPoint = rootCanvas.PointToScreen(drawRectStartPoint);
                Point screenDrawEndPoint = rootCanvas.PointToScreen(drawRectEndPoint);
                // Width and height are taken before clamping so a selection squeezed to a line by
                // the clamps below can get its size back.
                double Xlength = Math.Abs(screenDrawStartPoint.X - screenDrawEndPoint.X);
                double Ylength = Math.Abs(screenDrawStartPoint.Y - screenDrawEndPoint.Y);

                // Clamps both corners into the PDF area given by the two screen corner points, one
                // coordinate at a time.
                if (screenDrawStartPoint.X < PDFLeftScreenCornerPoint.X)
                {
                    screenDrawStartPoint.X = PDFLeftScreenCornerPoint.X;
                }
                if (screenDrawStartPoint.Y < PDFLeftScreenCornerPoint.Y)
                {
                    screenDrawStartPoint.Y = PDFLeftScreenCornerPoint.Y;
                }
                if (screenDrawStartPoint.X > PDFRightScreenCornerPoint.X)
                {
                    screenDrawStartPoint.X = PDFRightScreenCornerPoint.X;
                }
                if (screenDrawStartPoint.Y > PDFRightScreenCornerPoint.Y)
                {
                    screenDrawStartPoint.Y = PDFRightScreenCornerPoint.Y;
                }

                if (screenDrawEndPoint.X > PDFRightScreenCornerPoint.X)
                {
                    screenDrawEndPoint.X = PDFRightScreenCornerPoint.X;
                }
                if (screenDrawEndPoint.Y > PDFRightScreenCornerPoint.Y)
                {
                    screenDrawEndPoint.Y = PDFRightScreenCornerPoint.Y;
                }
                if (screenDrawEndPoint.X < PDFLeftScreenCornerPoint.X)
                {
                    screenDrawEndPoint.X = PDFLeftScreenCornerPoint.X;
                }
                if (screenDrawEndPoint.Y < PDFLeftScreenCornerPoint.Y)
                {
                    screenDrawEndPoint.Y = PDFLeftScreenCornerPoint.Y;
                }
                // If both X values were clamped onto the same edge, the selection is rebuilt
                // inside that edge with its original width. For example, with a left edge at 300,
                // a selection from 100 to 200 becomes 300 to 400.
                if (screenDrawEndPoint.X == screenDrawStartPoint.X && screenDrawEndPoint.X <= PDFLeftScreenCornerPoint.X)
                {
                    screenDrawEndPoint.X = screenDrawEndPoint.X + Xlength;
                }
                else if (screenDrawEndPoint.X == screenDrawStartPoint.X && screenDrawStartPoint.X >= PDFRightScreenCornerPoint.X)
                {
                    screenDrawStartPoint.X = screenDrawStartPoint.X - Xlength;
                }

                // Same repair for Y. A selection collapsed at the bottom edge is moved up by its
                // height; any other collapse has its end moved down by its height.
                if (screenDrawEndPoint.Y == screenDrawStartPoint.Y && screenDrawStartPoint.Y >= PDFRightScreenCornerPoint.Y)
                {
                    screenDrawStartPoint.Y = screenDrawStartPoint.Y - Ylength;
                }
                else if (screenDrawEndPoint.Y == screenDrawStartPoint.Y && screenDrawEndPoint.Y <= PDFRightScreenCornerPoint.Y)
                {
                    screenDrawEndPoint.Y = screenDrawEndPoint.Y + Ylength;
                }

                // Converts the clamped screen corners back to rootCanvas coordinates, which every
                // later step uses.
                drawRectStartPoint = rootCanvas.PointFromScreen(screenDrawStartPoint);
                drawRectEndPoint = rootCanvas.PointFromScreen(screenDrawEndPoint);
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                // Builds the strips before the mask and toolbar are refreshed, so all of them
                // reflect the final clamped rectangle.
                DrawRectTag();
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);
                toolBar.Visibility = System.Windows.Visibility.Visible;
                // Creates the eight resize handles. This happens once, and later changes only
                // reposition them.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, false);
                // Swaps the mask fill for the darker brush from the window resources once a
                // selection exists.
                mainPath.Fill = Resources["pathBGDark"] as SolidColorBrush;
            }
            // Ends a handle resize. The handles were hidden and left in place during the drag, so
            // they are shown again and moved to the new corners here.
            if (isUserDragResize)
            {
                IsPagePointHasValue = false;
                isUserDragResize = false;
                ShowOrHidePointControl();
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
            }
        }
        /// <summary>
        /// Shows or hides all eight resize handles together by opacity, so they keep their place on
        /// rootCanvas. Any value other than Visible hides them.
        /// </summary>
        public void ShowOrHidePointControl(Visibility visibility = Visibility.Visible)
        {
            // Before the first selection completes the handles do not exist yet, so the call does
            // nothing.
            if (pointControlLeftTop == null || pointControlTop == null || pointControlRightTop == null || pointControlRight == null || pointControlBottomRight == null || pointControlBottom == null || pointControlBottomLeft == null || pointControlLeft == null) return;
            var pointControlLeftTopTmp = pointControlLeftTop;
            var pointControlTopTmp = pointControlTop;
            var pointControlRightTopTmp = pointControlRightTop;
            var pointControlRightTmp = pointControlRight;
            var pointControlBottomRightTmp = pointControlBottomRight;
            var pointControlBottomTmp = pointControlBottom;
            var pointControlBottomLeftTmp = pointControlBottomLeft;
            var pointControlLeftTmp = pointControlLeft;
            pointControlBottomLeftTmp.Opacity = pointControlLeftTmp.Opacity = pointControlBottomTmp.Opacity
           = pointControlBottomRightTmp.Opacity = pointControlRightTmp.Opacity = pointControlRightTopTmp.Opacity
           = pointControlTopTmp.Opacity = pointControlLeftTopTmp.Opacity = visibility == Visibility.Visible ? 1 : 0;
        }
        /// <summary>
        /// 滚动的ui标识
        /// </summary>
        private void DrawRectTag()
        {
            // Rebuilds the red strip overlay from scratch, dropping the old strips, and recomputes
            // strip height and count from drawRect.
            UserPaintObjects.Clear();
            mainCanvas.Children.Clear();

            LastRectHeith = 0;
            // Example with HWScale 2 and a 800×1000 selection: strip height is 400. 1000 % 400 =
            // 200, so there are 3 strips of heights 400, 400 and 200. A 800×300 selection gives
            // one strip of height 300.
            SingleRectHeight = drawRect.Rect.Width / HWScale;
            if (SingleRectHeight >= drawRect.Rect.Height)
            {
                SingleRectHeight = drawRect.Rect.Height;
                TotalRectCount = 1;
            }
            else
            {
                // Floating-point remainder. A height that is an exact multiple gives full-height
                // strips and leaves LastRectHeith at zero.
                if (drawRect.Rect.Height % SingleRectHeight == 0)
                {
                    TotalRectCount = (int)(drawRect.Rect.Height / SingleRectHeight);
                }
                else
                {
                    TotalRectCount = (int)(drawRect.Rect.Height / SingleRectHeight) + 1;
                    LastRectHeith = drawRect.Rect.Height % SingleRectHeight;
                }
            }
            mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
            mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
            mainCanvas.Width = drawRect.Rect.Width;
            mainCanvas.Height = drawRect.Rect.Height;
            mainCanvas.Visibility = Visibility.Visible;
            // Each strip is an InkCanvasChildItem wrapping a red, non-hit-testable rectangle, so
            // pointer input reaches the canvas underneath.
            for (int i = 0; i < TotalRectCount; i++)
            {
                var inkChild = new InkCanvasChildItem();
                var childRectange = new Rectangle();
                childRectange.IsHitTestVisible = false;
                childRectange.Name = string.Format("rect_{0}", i);
                childRectange.Width = drawRect.Rect.Width;
                if (LastRectHeith > 0)
                {
                    childRectange.Height = i == TotalRectCount - 1 ? LastRectHeith : SingleRectHeight;
                }
                else
                {
                    childRectange.Height = SingleRectHeight;
                }
                childRectange.Opacity = 1;
                childRectange.StrokeThickness = 1;
                childRectange.Stroke = rectStroke;
                inkChild.Content = childRectange;
                mainCanvas.Children.Add(inkChild);
                // Strips are stacked from the top of mainCanvas at multiples of the full strip
                // height; only the last one may be shorter.
                inkChild.SetValue(Canvas.TopProperty, i * SingleRectHeight);
                inkChild.SetValue(Canvas.LeftProperty, 0.0);

                // Start and End are the strip's corners in mainCanvas coordinates. ScaleRect
                // converts them to screen points for the zoom event.
                inkChild.Start = new Point(0, i * SingleRectHeight);
                inkChild.End = new Point(inkChild.Start.X + drawRect.Rect.Width, inkChild.Start.Y + childRectange.Height);
                UserPaintObjects.Add(inkChild);
            }
        }
        /// <summary>
        /// Handles every left press: records the drag origin, begins a selection on the mask, or
        /// begins a move on a canvas.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point po = e.GetPosition(rootCanvas);

            // Seeded on every press so mainPath_MouseMove measures its first delta from the press
            // point.
            vectorDragStart = new Vector(po.X, po.Y);
            // Before completion, only a press on the mask Path starts a selection, and it starts
            // as an empty rectangle at the press point.
            if (!isDrawRectCompleted && e.Source is Path)
            {
                isBeginSelectRect = true;
                drawRectStartPoint = e.GetPosition(rootCanvas);
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectStartPoint);
            }
            // After completion, a press on a Canvas arms moving of the whole selection.
            if (isDrawRectCompleted && e.Source is Canvas)
            {
                isUserDragMoveRect = true;
            }
        }
        //用户鼠标拖动大小调整中
        private void mainPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Also arms moving after completion and marks the event handled so it goes no further;
            // before completion it does nothing.
            if (!isDrawRectCompleted)
            {
                return;
            }
            isUserDragMoveRect = true;

            e.Handled = true;
        }
        //用户对拉到的截图区域进行移动
        private void mainPath_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves the whole selection by the pointer delta while moving is armed and the left
            // button is down, then redraws mask, strips, toolbar and handles.
            if (isUserDragMoveRect && e.LeftButton == MouseButtonState.Pressed)
            {
                IsPagePointHasValue = false;

                Point pos = e.GetPosition(rootCanvas);

                Vector curVector = new Vector(pos.X, pos.Y);

                // Delta is previous minus current, so it is subtracted from the corners to follow
                // the pointer.
                Vector dragVector = Vector.Subtract(vectorDragStart, curVector);

                // The origin advances before the bounds check, so a rejected step is dropped
                // rather than applied later.
                vectorDragStart = curVector;

                var drawRectStartPointTmp = new Point(drawRectStartPoint.X - dragVector.X, DrawRectStartPoint.Y - dragVector.Y);
                var drawRectStartPointScreen = rootCanvas.PointToScreen(drawRectStartPointTmp);
                drawRectStartPointTmp = new Point(drawRectEndPoint.X - dragVector.X, drawRectEndPoint.Y - dragVector.Y);
                var drawRectEndPointScreen = rootCanvas.PointToScreen(drawRectStartPointTmp);

                // The move is refused if either shifted corner would leave the PDF screen area;
                // the selection stops at the edge instead of being clamped.
                if (drawRectStartPointScreen.X < PDFLeftScreenCornerPoint.X)
                {
                    return;
                }
                if (drawRectStartPointScreen.Y < PDFLeftScreenCornerPoint.Y)
                {
                    return;
                }
                if (drawRectStartPointScreen.X > PDFRightScreenCornerPoint.X)
                {
                    return;
                }
                if (drawRectStartPointScreen.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }
                if (drawRectEndPointScreen.X > PDFRightScreenCornerPoint.X)
                {
                    return;
                }
                if (drawRectEndPointScreen.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }
                if (drawRectEndPointScreen.X < PDFLeftScreenCornerPoint.X)
                {
                    return;
                }
                if (drawRectEndPointScreen.Y < PDFLeftScreenCornerPoint.Y)
                {
                    return;
                }
                // Both corners shift by the same delta, so the selection keeps its size while
                // moving.
                drawRectStartPoint.X = drawRectStartPoint.X - dragVector.X;
                drawRectStartPoint.Y = drawRectStartPoint.Y - dragVector.Y;
                drawRectEndPoint.X = drawRectEndPoint.X - dragVector.X;
                drawRectEndPoint.Y = drawRectEndPoint.Y - dragVector.Y;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                // The strips are rebuilt on every accepted move, so UserPaintObjects always
                // matches the current position.
                DrawRectTag();
                RefreshTooBarPosion(drawRectEndPoint);
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
            }
        }
        #endregion
        /// <summary>
        /// Resizes the selection from a dragged handle. The handle type decides which corner
        /// coordinates change, and any exception is swallowed.
        /// </summary>
        private void UserDragMove(object o, MouseEventArgs e)
        {
            try
            {
                // Cleared on every call, before the button and bounds checks.
                IsPagePointHasValue = false;
                if (e.LeftButton != MouseButtonState.Pressed) return;
                if (o is PointControl)
                {
                    PointControl w = o as PointControl;
                    if (w == null) return;
                    Point pos = e.GetPosition(rootCanvas);
                    Point screenpoint = rootCanvas.PointToScreen(pos);
                    // Pointer positions outside the PDF screen area are ignored for resizing.
                    if (screenpoint.X < PDFLeftScreenCornerPoint.X)
                    {
                        return;
                    }
                    if (screenpoint.Y < PDFLeftScreenCornerPoint.Y)
                    {
                        return;
                    }
                    if (screenpoint.X > PDFRightScreenCornerPoint.X)
                    {
                        return;
                    }
                    if (screenpoint.Y > PDFRightScreenCornerPoint.Y)
                    {
                        return;
                    }
                    // On the first move of a resize the handles are hidden. They stay in place
                    // until mouse-up repositions them.
                    if (isUserDragResize == false)
                    {
                        ShowOrHidePointControl(Visibility.Collapsed);
                    }
                    Point pos2 = e.GetPosition(rootCanvas);

                    // Seeding with the current point makes the first delta zero, so the selection
                    // does not jump when a resize starts.
                    if (isUserDragResize == false)
                    {
                        dragMoverStart = new Vector(pos.X, pos.Y);
                    }

                    isUserDragResize = true;

                    Vector cur = new Vector(pos2.X, pos2.Y);

                    // Delta is current minus previous here, the opposite sign of the move code, so
                    // it is added to corner coordinates.
                    Vector dragVector = Vector.Subtract(cur, dragMoverStart);

                    dragMoverStart = cur;
                    bool isOutOfRange = false;
                    // Corner handles change both axes, edge handles one axis; start holds the left
                    // and top edges, end the right and bottom edges.
                    switch (w.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            // Width check before moving the left edge. For example, with start.X
                            // 100, end.X 500, MaxXWidth 400 and a delta of -20, the new width 420
                            // is refused.
                            if (MaxRectWidth > 0 && Math.Abs(drawRectStartPoint.X + dragVector.X - drawRectEndPoint.X) > MaxXWidth)
                            {
                                isOutOfRange = true;
                                break;
                            }
                            drawRectStartPoint = new Point(drawRectStartPoint.X + dragVector.X, drawRectStartPoint.Y + dragVector.Y);
                            break;
                        // Top and bottom edge handles do not change width, so they skip the
                        // MaxXWidth check.
                        case PointControlPosionEnum.TopMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + dragVector.Y);
                            break;
                        case PointControlPosionEnum.RightTopCorner:
                            if (MaxRectWidth > 0 && Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X - dragVector.X) > MaxXWidth)
                            {
                                isOutOfRange = true;
                                break;
                            }
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + dragVector.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X + dragVector.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightMiddle:
                            if (MaxRectWidth > 0 && Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X - dragVector.X) > MaxXWidth)
                            {
                                isOutOfRange = true;
                                break;
                            }
                            drawRectEndPoint = new Point(drawRectEndPoint.X + dragVector.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightBottomCorner:
                            if (MaxRectWidth > 0 && Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X - dragVector.X) > MaxXWidth)
                            {
                                isOutOfRange = true;
                                break;
                            }
                            drawRectEndPoint = new Point(drawRectEndPoint.X + dragVector.X, drawRectEndPoint.Y + dragVector.Y);
                            break;
                        case PointControlPosionEnum.BottomMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + dragVector.Y);
                            break;
                        case PointControlPosionEnum.LeftBottomCorner:
                            if (MaxRectWidth > 0 && Math.Abs(drawRectStartPoint.X + dragVector.X - drawRectEndPoint.X) > MaxXWidth)
                            {
                                isOutOfRange = true;
                                break;
                            }
                            drawRectStartPoint = new Point(drawRectStartPoint.X + dragVector.X, drawRectStartPoint.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + dragVector.Y);
                            break;
                        case PointControlPosionEnum.LeftMiddle:
                            if (MaxRectWidth > 0 && Math.Abs(drawRectStartPoint.X + dragVector.X - drawRectEndPoint.X) > MaxXWidth)
                            {
                                isOutOfRange = true;
                                break;
                            }
                            drawRectStartPoint = new Point(drawRectStartPoint.X + dragVector.X, drawRectStartPoint.Y);
                            break;
                    }
                    // A refused width change leaves both corners and the drawing unchanged.
                    if (isOutOfRange)
                    {
                        return;
                    }

                    // The mask, strips and toolbar follow the resize at once; the handles are
                    // repositioned on mouse-up.
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                    DrawRectTag();
                    RefreshTooBarPosion(drawRectEndPoint);
                }
            }
            catch (Exception ex)
            {

            }
        }
        #region Other
        /// <summary>
        /// Places the toolbar beside the selection's bottom-right corner, keeping it inside the
        /// screen, and syncs the drag behavior's offsets.
        /// </summary>
        private void RefreshTooBarPosion(Point point)
        {
            var top = (double)toolBar.GetValue(Canvas.TopProperty);

            var maxPointX = Math.Max(drawRectEndPoint.X, drawRectStartPoint.X);
            var maxPointY = Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y);

            // The toolbar's bottom lines up with the selection's bottom edge, for example maxY 600
            // with height 40 gives top 560. If that would be negative, top is fixed at 5.
            if (maxPointY - toolBar.ActualHeight < 0)
            {
                toolBar.SetValue(Canvas.TopProperty, 5.0);
                top = 5.0;
            }
            else
            {
                top = maxPointY - toolBar.ActualHeight;
                toolBar.SetValue(Canvas.TopProperty, top);
            }
            controlDragBehavior.Y = top;

            // The toolbar goes 5 units to the right of the selection. For example, with maxX 900
            // its left is 905; if maxX is no larger than the toolbar width, left is fixed at 100.
            if (maxPointX - toolBar.ActualWidth <= 0)
            {
                maxPointX = 100;
            }
            else
            {
                maxPointX += 5;
                // Pulls the toolbar back so its right edge stays within the work-area width.
                if (maxPointX + toolBar.ActualWidth > SystemParameters.WorkArea.Width)
                {
                    maxPointX = SystemParameters.WorkArea.Width - toolBar.ActualWidth;
                }
            }
            toolBar.SetValue(Canvas.LeftProperty, maxPointX);
            // Keeps the behavior's offsets equal to the new Canvas position.
            controlDragBehavior.X = maxPointX;
        }
        #endregion

        #region AddOrUpdateController

        /// <summary>
        /// The eight resize handles, one per corner and edge midpoint. They are null until the
        /// first selection completes.
        /// </summary>
        private PointControl pointControlLeftTop;
        private PointControl pointControlTop;
        private PointControl pointControlRightTop;
        private PointControl pointControlRight;
        private PointControl pointControlBottomRight;
        private PointControl pointControlBottom;
        private PointControl pointControlBottomLeft;
        private PointControl pointControlLeft;
        /// <summary>
        /// 添加或移动缩放关键点
        /// </summary>
        /// <param name="minx"></param>
        /// <param name="miny"></param>
        /// <param name="maxx"></param>
        /// <param name="maxy"></param>
        /// <param name="isUpdate"></param>
        private void AddOrUpdateDragPointControls(double minx, double miny, double maxx, double maxy, bool isUpdate = true)
        {
            //左上角的X和Y是Minx 和 Miny
            Point pos_leftTop = new Point(minx, miny);
            // Handle positions are the corners and edge midpoints. For example, corners (100,50)
            // and (300,150) put the top handle at (200,50) and the right handle at (300,100).
            Point pos_Top = new Point(minx + (maxx - minx) / 2, miny);
            Point pos_rightTop = new Point(maxx, miny);
            Point pos_right = new Point(maxx, miny + (maxy - miny) / 2);
            Point pos_rightBottom = new Point(maxx, maxy);
            Point pos_bottom = new Point(minx + (maxx - minx) / 2, maxy);
            Point pos_leftBottom = new Point(minx, maxy);
            Point pos_left = new Point(minx, miny + (maxy - miny) / 2);

            // false creates new handles and adds them to rootCanvas; true only moves the existing
            // ones.
            if (!isUpdate)
            {
                #region 左上角
                AddPC(pos_leftTop, PointControlPosionEnum.LeftTopCorner);
                #endregion

                #region 上方
                AddPC(pos_Top, PointControlPosionEnum.TopMiddle);
                #endregion

                #region 右上角
                AddPC(pos_rightTop, PointControlPosionEnum.RightTopCorner);
                #endregion

                #region 右方
                AddPC(pos_right, PointControlPosionEnum.RightMiddle);
                #endregion

                #region 右下角
                AddPC(pos_rightBottom, PointControlPosionEnum.RightBottomCorner);
                #endregion

                #region 下方
                AddPC(pos_bottom, PointControlPosionEnum.BottomMiddle);
                #endregion

                #region 左下角
                AddPC(pos_leftBottom, PointControlPosionEnum.LeftBottomCorner);
                #endregion

                #region 左方
                AddPC(pos_left, PointControlPosionEnum.LeftMiddle);
                #endregion
            }
            else
            {
                #region 左上角
                UpdatePC(pointControlLeftTop, pos_leftTop, PointControlPosionEnum.LeftTopCorner);
                #endregion
                #region 上方
                UpdatePC(pointControlTop, pos_Top, PointControlPosionEnum.TopMiddle);
                #endregion

                #region 右上角
                UpdatePC(pointControlRightTop, pos_rightTop, PointControlPosionEnum.RightTopCorner);
                #endregion

                #region 右方
                UpdatePC(pointControlRight, pos_right, PointControlPosionEnum.RightMiddle);
                #endregion

                #region 右下角
                UpdatePC(pointControlBottomRight, pos_rightBottom, PointControlPosionEnum.RightBottomCorner);
                #endregion

                #region 下方
                UpdatePC(pointControlBottom, pos_bottom, PointControlPosionEnum.BottomMiddle);
                #endregion

                #region 左下角
                UpdatePC(pointControlBottomLeft, pos_leftBottom, PointControlPosionEnum.LeftBottomCorner);
                #endregion

                #region 左方
                UpdatePC(pointControlLeft, pos_left, PointControlPosionEnum.LeftMiddle);
                #endregion

            }
        }
        /// <summary>
        /// Creates one 10×10 handle centered on the given point, adds it to rootCanvas and stores
        /// it in the field for its position type.
        /// </summary>
        private void AddPC(Point point, PointControlPosionEnum posionTypee)
        {
            PointControl pointControl_leftTop = new PointControl();

            // A very high Z-index keeps the handle above the mask, strips and toolbar on
            // rootCanvas.
            pointControl_leftTop.SetValue(Panel.ZIndexProperty, 999999);

            ControlDragBehavior controlDragBehaviorTmp = new ControlDragBehavior();
            Interaction.GetBehaviors(pointControl_leftTop).Add(controlDragBehaviorTmp);

            // The handle is 10 units wide, so offsetting Left and Top by 5 centers it on the
            // point.
            pointControl_leftTop.Height = pointControl_leftTop.Width = 10;
            pointControl_leftTop.ControlPoint = point;
            pointControl_leftTop.PosionType = posionTypee;
            pointControl_leftTop.SetValue(Canvas.LeftProperty, pointControl_leftTop.ControlPoint.X - 5);
            pointControl_leftTop.SetValue(Canvas.TopProperty, pointControl_leftTop.ControlPoint.Y - 5);
            rootCanvas.Children.Add(pointControl_leftTop);

            // Storing the handle by its position type lets UpdatePC and ShowOrHidePointControl
            // reach it later.
            switch (posionTypee)
            {
                case PointControlPosionEnum.LeftTopCorner:
                    this.pointControlLeftTop = pointControl_leftTop;
                    break;
                case PointControlPosionEnum.TopMiddle:
                    this.pointControlTop = pointControl_leftTop;
                    break;
                case PointControlPosionEnum.RightTopCorner:
                    this.pointControlRightTop = pointControl_leftTop;
                    break;
                case PointControlPosionEnum.RightMiddle:
                    this.pointControlRight = pointControl_leftTop;
                    break;
                case PointControlPosionEnum.RightBottomCorner:
                    this.pointControlBottomRight = pointControl_leftTop;
                    break;
                case PointControlPosionEnum.BottomMiddle:
                    this.pointControlBottom = pointControl_leftTop;
                    break;
                case PointControlPosionEnum.LeftBottomCorner:
                    this.pointControlBottomLeft = pointControl_leftTop;
                    break;
                case PointControlPosionEnum.LeftMiddle:
                    this.pointControlLeft = pointControl_leftTop;
                    break;
            }
        }
        /// <summary>
        /// Re-centers an existing handle on a new point. A null handle is ignored, and exceptions
        /// are swallowed.
        /// </summary>
        private void UpdatePC(PointControl pointControl, Point point, PointControlPosionEnum posionTypee)
        {
            try
            {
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
        #endregion
        #region 筛选图片
        /// <summary>
        /// Moves the selection to the given screen corners, captures that area into ImageList after
        /// a short delay, and finishes the run once every expected image exists. Nothing happens
        /// before the first selection completes.
        /// </summary>
        public void MoveSpotWindow(Point start, Point end, Action<LongShootWindow, bool> ReSizeAction)
        {
            // Without a completed selection there is no strip run to advance.
            if (isDrawRectCompleted == false)
            {
                return;
            }
            // All the work runs on the UI thread, so the method can be called from any thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point startPoint = rootCanvas.PointFromScreen(start);
                Point endPoint = rootCanvas.PointFromScreen(end);
                drawRectStartPoint = startPoint;
                drawRectEndPoint = endPoint;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                // The cover raised for the zoom step is hidden so the capture shows the screen
                // content underneath.
                coverUc.Visibility = Visibility.Collapsed;
                // Waits 500 ms on a worker thread so the new layout is rendered before the screen
                // is copied.
                Task.Factory.StartNew(new Action(() =>
                {
                    Thread.Sleep(500);
                    mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Captures the current selection area into a new temporary JPEG and
                        // appends it to ImageList.
                        CopyBitmapFromScreenSnapshot(drawRect.Rect);
                        // Clearing isStart lets the ScaleRect loop move on to the next strip.
                        isStart = false;
                        // The run is finished when the images from earlier plus one per strip all
                        // exist. For example, ImageCount 2 with 3 strips finishes when ImageList
                        // reaches 5.
                        if (ImageList.Count == (ImageCount + UserPaintObjects.Count))
                        {
                            RefreshTooBarPosion(drawRectEndPoint);
                            toolBar.Visibility = Visibility.Visible;
                            switch (CloseState)
                            {
                                // CloseState 0 goes through btnClose_Click, which asks the user
                                // before clearing and closing.
                                case 0:
                                    btnClose_Click(null, null);
                                    break;
                                // Complete merges all captured images top to bottom into one new
                                // JPEG, deletes the individual files, hands the merged path to
                                // SaveAction and closes.
                                case 1:
                                    {
                                        string str = System.IO.Path.GetTempFileName();
                                        str = System.IO.Path.ChangeExtension(str, ".jpg");
                                        List<string> tmp = new List<string>();
                                        foreach (var item in ImageList)
                                        {
                                            tmp.Add(item.ImageLocaPath);
                                        }
                                        ImageHelper.VerticalMergeImages(tmp, str);
                                        // Deleted only after VerticalMergeImages returns, since
                                        // the merge reads these files.
                                        foreach (var item in ImageList)
                                        {
                                            DelFile(item.ImageLocaPath);
                                        }

                                        SaveAction?.Invoke(this, str);
                                        btnClose_Click(null, null);
                                    }
                                    break;
                                // Continue closes without merging, leaving ImageList and its files
                                // in place.
                                case 2:
                                    {
                                        btnClose_Click(null, null);
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                    }), System.Windows.Threading.DispatcherPriority.Render, null);
                }));

            }), System.Windows.Threading.DispatcherPriority.Render, null);
        }
        /// <summary>
        /// 结果后删除临时文件
        /// </summary>
        /// <param name="strFilePath"></param>
        private void DelFile(string strFilePath)
        {
            // Deletes a temporary file. Empty paths and missing files are ignored, and any error
            // is swallowed.
            try
            {
                if (String.IsNullOrEmpty(strFilePath))
                {
                    return;
                }
                if (false == System.IO.File.Exists(strFilePath))
                {
                    return;
                }
                System.IO.FileInfo fi = new System.IO.FileInfo(strFilePath);
                if (null == fi)
                {
                    return;
                }
                // Resets the attributes first so a read-only file can still be deleted.
                fi.Attributes = System.IO.FileAttributes.Normal;
                fi.Delete();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Copies the screen pixels under the selection into a 32-bit bitmap, saves them as a
        /// temporary JPEG and records it in ImageList.
        /// </summary>
        private void CopyBitmapFromScreenSnapshot(Rect region)
        {
            // The region is used only for this emptiness check; the copied bounds come from the
            // selection corners.
            if (region.IsEmpty)
                return;
            // The selection corners are converted to screen coordinates because
            // Graphics.CopyFromScreen works in screen pixels.
            var start = rootCanvas.PointToScreen(drawRectStartPoint);
            var end = rootCanvas.PointToScreen(drawRectEndPoint);
            // Coordinates are truncated to whole pixels, for example a start of 100.7 becomes 100.
            var Size = new System.Drawing.Rectangle((int)start.X, (int)start.Y, (int)Math.Abs(end.X - start.X), (int)Math.Abs(end.Y - start.Y));

            using (Bitmap target = new Bitmap(Size.Width, Size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (Graphics graphics = Graphics.FromImage(target))
                {
                    graphics.Clear(System.Drawing.Color.Transparent);
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    // Copies the screen block starting at the selection's top-left into the
                    // bitmap's origin.
                    graphics.CopyFromScreen(new System.Drawing.Point((int)start.X, (int)start.Y), System.Drawing.Point.Empty, Size.Size, System.Drawing.CopyPixelOperation.SourceCopy);
                }
                string tmp = System.IO.Path.GetTempFileName();
                tmp = System.IO.Path.ChangeExtension(tmp, ".jpg");
                // The path is the temp file name with its extension changed to .jpg, and the image
                // is saved in JPEG format.
                target.Save(tmp, System.Drawing.Imaging.ImageFormat.Jpeg);
                target.Dispose();
                // Each entry records MaxRectWidth as its MaxWidth along with the file path.
                ImageList.Add(new ImageEntity() { MaxWidth = MaxRectWidth, ImageLocaPath = tmp });
            }
        }

        #endregion
        /// <summary>
        /// Closes the window. With CloseState 0 it first asks for confirmation and clears the
        /// strips and images; the other states close at once.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // If the user answers no, the window stays open and nothing is cleared.
            if (CloseState == 0)
            {
                if (CustomMessageBox.Question("是否清除尚未保存的缓存数据?", "是", "否", this, WindowStartupLocation.CenterOwner) == false)
                {
                    return;
                }
                UserPaintObjects.Clear();
                ImageList.Clear();
                Close();
            }
            else
            {
                // States 1 and 2 close without asking and keep ImageList as it is.
                Close();
            }
        }

        /// <summary>
        /// Sets the finishing mode to merge-and-save, then starts the strip run.
        /// </summary>
        private void btn_Complete_Click(object sender, RoutedEventArgs e)
        {
            CloseState = 1;
            ScaleRect();
        }

        /// <summary>
        /// Sets the finishing mode to close without merging, then starts the strip run.
        /// </summary>
        private void btn_Continue_Click(object sender, RoutedEventArgs e)
        {
            CloseState = 2;
            ScaleRect();
        }
        /// <summary>
        /// Hides the toolbar and handles, then either finishes at once when there are no strips, or
        /// walks each strip on a background thread, one at a time.
        /// </summary>
        private void ScaleRect()
        {
            toolBar.Visibility = Visibility.Collapsed;
            ShowOrHidePointControl(Visibility.Collapsed);
            // With no strips, Complete merges whatever images already exist and saves them, then
            // closes.
            if (UserPaintObjects.Count == 0 && CloseState == 1)
            {
                if (ImageList.Count > 0)
                {
                    string str = System.IO.Path.GetTempFileName();
                    str = System.IO.Path.ChangeExtension(str, ".jpg");
                    List<string> tmp = new List<string>();
                    foreach (var item in ImageList)
                    {
                        tmp.Add(item.ImageLocaPath);
                    }
                    ImageHelper.VerticalMergeImages(tmp, str);

                    SaveAction?.Invoke(this, str);
                }
                else
                {
                    // With no images to save, the mode falls back to 0, so closing asks the user
                    // first.
                    CloseState = 0;
                }
                btnClose_Click(null, null);
                return;
            }
            // The red strip outlines are hidden so they do not appear in the screen captures.
            foreach (var item in UserPaintObjects)
            {
                item.Visibility = Visibility.Collapsed;
            }
            // The strip loop runs on a worker thread because it blocks while waiting for each
            // step.
            Task.Factory.StartNew(new Action(() =>
            {
                foreach (var item in UserPaintObjects)
                {
                    // Both flags are reset before raising the zoom event, so the waits below block
                    // until this strip's own completion signals arrive.
                    isStart = true;
                    isScalCompleted = false;
                    // Queued asynchronously to the UI thread. Each queued action uses its own
                    // strip, because the foreach variable is fresh for every pass.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        coverUc.Visibility = Visibility.Visible;
                        PageLeftPointX = item.PageLeftPointX;
                        PageLeftPointY = item.PageLeftPointY;
                        PageRightPointX = item.PageRightPointX;
                        PageRightPointY = item.PageRightPointY;
                        isScaleOperate = true;
                        // The strip's mainCanvas corners become screen points for
                        // FullScreenEventArgs.
                        var start = mainCanvas.PointToScreen(item.Start);
                        var end = mainCanvas.PointToScreen(item.End);
                        WhenUserClickZoomInHandler?.Invoke(this, new FullScreenEventArgs(start, end));

                    }));
                    // Polls every 100 ms until IsScalCompleted is set from outside, then invokes
                    // MoveCenterHandler on the UI thread with the current selection corners.
                    Task.Factory.StartNew(new Action(() =>
                    {
                        while (IsScalCompleted == false)
                        {
                            Thread.Sleep(100);
                        }
                    })).ContinueWith(t =>
                    {
                        // Clears isScaleOperate before invoking MoveCenterHandler for the strip.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            isScaleOperate = false;
                            MoveCenterHandler?.Invoke(this, drawRectStartPoint, drawRectEndPoint);
                        }), System.Windows.Threading.DispatcherPriority.Render);
                    });

                    // Blocks the loop until MoveSpotWindow clears isStart after capturing, so the
                    // next strip starts only after this strip's image exists.
                    while (isStart)
                    {
                        Thread.Sleep(100);
                    }
                }
            }));
        }
        /// <summary>
        /// Lets a left press drag the whole window.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// Asks outside code to turn the page; false is sent by the left-page button and true by
        /// the right-page button.
        /// </summary>
        private void btnLeftPage_Click(object sender, RoutedEventArgs e)
        {
            TurnPageHandler?.Invoke(false);
        }

        private void btnRightPage_Click(object sender, RoutedEventArgs e)
        {
            TurnPageHandler?.Invoke(true);
        }

        /// <summary>
        /// Escape closes the window directly, without the confirmation in btnClose_Click.
        /// </summary>
        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
