/*
 * Shows a full-window mask on which the user drags out a rectangle, keeps it within the screen
 * area between two PDF corner points, lets the user resize it with eight handles or move it by
 * dragging, and then hands the window to an export callback. The selection lives in
 * drawRectStartPoint and drawRectEndPoint. Every change rebuilds mainPath.Data as the full-window
 * rectangle minus drawRect, so the selection shows as a hole in the mask. Loaded must build that
 * full rectangle first. Then preview left-button down starts a selection, GlobalHandler's
 * WhenUserDragedHandler grows it, and left-button up normalizes it, clamps it, adds the handles
 * and marks it completed. Later handle drags arrive through the static PointControl event and mask
 * drags through the mainPath handlers, and Closed detaches everything the constructor attached.
 */
using SELMELIO.CaptureLib.CustomControl;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Controls.CustomControl;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.Windows.View;
using System.Windows.Interactivity;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Path = System.Windows.Shapes.Path;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindowNewStatic.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNewStatic : FrameworkBaseWindow
    {
        /// <summary>
        /// The view model is the window's DataContext. Its IsShowMode flag makes both drag handlers
        /// ignore input while it is true.
        /// </summary>
        private MaskViewModel maskViewModel = new MaskViewModel();

        /// <summary>
        /// The eight resize handles stay null until the first completed selection creates them
        /// through AddPC. ShowOrHidePointControl does nothing until all eight exist.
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
        /// Set to false whenever the user resizes or moves the selection by hand. The page point
        /// values below are public state that this window does not otherwise read.
        /// </summary>
        public bool IsPagePointHasValue { get; set; }
        public double PageLeftPointX { get; set; }
        public double PageLeftPointY { get; set; }
        public double PageRightPointX { get; set; }
        public double PageRightPointY { get; set; }

        public int CurrentPageIndex { get; set; }
        public int RightPageIndex { get; set; }

        public double PageLeftPointX2 { get; set; }
        public double PageLeftPointY2 { get; set; }
        public double PageRightPointX2 { get; set; }
        public double PageRightPointY2 { get; set; }

        /// <summary>
        /// Becomes true when the first selection is released. From then on a press on the mask
        /// moves the rectangle instead of starting a new one, and btn_Play_Click accepts the
        /// export.
        /// </summary>
        public bool isDrawRectCompleted;
        /// <summary>
        /// True only between a left-button press on the mask Path and its release while no
        /// selection is completed. UserClickLeftButton and the button-up handler both require it.
        /// </summary>
        private bool isBeginSelectRect;

        /// <summary>
        /// Corners of the selection in rootCanvas coordinates. After button-up they are ordered so
        /// that start holds the minimum X and Y, but handle drags can later swap them.
        /// </summary>
        private Point drawRectStartPoint = new Point();
        private Point drawRectEndPoint = new Point();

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

        public double MaxRectWidth { get; set; }
        public double MaxXWidth { get; set; }

        public bool IsCross2Page { get; set; }
        public bool IsStaticImage { get; set; } = true;

        /// <summary>
        /// Screen-pixel bounds for the selection: the left point is the upper-left limit and the
        /// right point the lower-right limit. They stay at (0,0) unless set from outside, and the
        /// clamp on release plus the move and resize checks all compare against them.
        /// </summary>
        public System.Drawing.Point PDFLeftScreenCornerPoint = new System.Drawing.Point(0, 0);
        public System.Drawing.Point PDFRightScreenCornerPoint = new System.Drawing.Point(0, 0);

        private bool isUserDragPDFMoveRect;

        /// <summary>
        /// The selection hole. It is reused and only its Rect changes, then it is combined again
        /// with oriRectGeometry.
        /// </summary>
        private RectangleGeometry drawRect = new RectangleGeometry();

        /// <summary>
        /// Full-window rectangle built on Loaded. Each Exclude combine subtracts drawRect from it,
        /// so it must exist before any mouse handler runs.
        /// </summary>
        private RectangleGeometry oriRectGeometry;

        /// <summary>
        /// Invoked by btn_Play_Click on the UI thread with this window and the value 5, after the
        /// toolbar and handles have been hidden.
        /// </summary>
        public Action<MaskWindowNewStatic, float> ExportPdfToPng7ClipHandler;
        private GlobalHandler globalClick;
        private bool isUserDragResize;

        /// <summary>
        /// Last pointer position on rootCanvas. Preview left-button down seeds it and
        /// mainPath_MouseMove advances it on each step, so moves apply only the change since the
        /// previous event.
        /// </summary>
        private Vector vectorDragStart;
        private bool isUserDragMoveRect;
        private Vector endLongShoot;
        private Vector longShootDragMoveStart;
        /// <summary>
        /// Previous pointer position during a handle drag. It is reset on the first move of each
        /// drag and advanced on every move after that.
        /// </summary>
        private Vector dragMoverStart;

        public bool IsDrawRectCompleted
        {
            get { return isDrawRectCompleted; }
        }

        public MaskWindowNewStatic()
        {
            InitializeComponent();

            // The view model is configured after it becomes the DataContext. IsShowMode false lets
            // the selection handlers run.
            this.DataContext = maskViewModel;
            maskViewModel.IsShowMode = false;
            maskViewModel.IsTempModel = true;
            this.Loaded += MaskWindow_Loaded;
            this.PreviewKeyDown += MaskWindow_PreviewKeyDown;
            // The message filter is registered with WinForms' Application, so it must be removed
            // in MaskWindow_Closed. Its drag event feeds UserClickLeftButton while a selection is
            // being drawn.
            globalClick = new GlobalHandler();
            System.Windows.Forms.Application.AddMessageFilter(globalClick);//会 检测应用程序范围内的 单击事件,要判断应用程序范围内的单击事件。
            globalClick.WhenUserDragedHandler += UserClickLeftButton;

            this.PreviewMouseLeftButtonDown += MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove += MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp1;
            this.Closed += MaskWindow_Closed;

            // WhenPointControlMovedHandler is reached through the type name, so it is a static
            // event shared by all windows. Removing before adding keeps this window from being
            // subscribed twice, and Closed removes it so a closed window stops receiving handle
            // moves.
            PointControl.WhenPointControlMovedHandler -= UserDragMove;
            PointControl.WhenPointControlMovedHandler += UserDragMove;
        }

        /// <summary>
        /// Undoes each subscription made in the constructor, including the static PointControl
        /// event and the application-wide message filter. Without this, both would keep the closed
        /// window reachable and calling back.
        /// </summary>
        private void MaskWindow_Closed(object sender, EventArgs e)
        {
            PreviewMouseMove -= MaskWindow_PreviewMouseMove1;

            this.Loaded -= MaskWindow_Loaded;
            this.PreviewKeyDown -= MaskWindow_PreviewKeyDown;

            System.Windows.Forms.Application.RemoveMessageFilter(globalClick);//会 检测应用程序范围内的 单击事件,要判断应用程序范围内的单击事件。
            globalClick.WhenUserDragedHandler -= UserClickLeftButton;
            globalClick = null;
            this.PreviewMouseLeftButtonDown -= MaskWindow_PreviewMouseLeftButtonDown;
            this.PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            this.PreviewMouseLeftButtonUp -= MaskWindow_PreviewMouseLeftButtonUp1;
            this.Closed -= MaskWindow_Closed;

            PointControl.WhenPointControlMovedHandler -= UserDragMove;

            // Drops the grid's background brush when the window closes.
            backgroundGrid.Background = null;
        }

        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            oriRectGeometry = new RectangleGeometry();
            // The mask covers the window plus 100 extra units below it. For a 1920×1080 window the
            // rectangle runs from (0,0) to (1920,1180).
            oriRectGeometry.Rect = new Rect(new Point(0, 0), new Point(this.ActualWidth, this.ActualHeight + 100));
            mainPath.Data = oriRectGeometry;
        }

        /// <summary>
        /// Fed by the GlobalHandler drag event rather than by WPF. While a selection is being drawn
        /// it moves the end corner to the pointer and cuts the new hole.
        /// </summary>
        private void UserClickLeftButton(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                drawRectEndPoint = e.GetPosition(rootCanvas);
                // An end position of exactly (7,7) is ignored, and the previous rectangle stays on
                // screen.
                if (drawRectEndPoint.X == 7 && drawRectEndPoint.Y == 7)
                {
                    return;
                }
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);
            }
        }

        /// <summary>
        /// Finishes the first selection: it normalizes the corners, clamps them to the PDF bounds
        /// in screen space, keeps a minimum size, and creates the handles. It also ends a handle
        /// resize.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {


            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                isDrawRectCompleted = true;
                // Clearing the flag here means later preview button-down events cannot start a new
                // selection, because isDrawRectCompleted is now true.
                isBeginSelectRect = false;//加上有时候会不再kp截图截不了
                //修正截图区域，矩形区域的起始点不能从左下角到右上角去截图

                Point newStart = new Point(Math.Min(drawRectStartPoint.X, drawRectEndPoint.X), Math.Min(drawRectEndPoint.Y, drawRectStartPoint.Y));
                // Example: start (300,200) and end (100,50) become start (100,50) and end
                // (300,200), so later code can treat start as top-left.
                Point newEnd = new Point(Math.Max(drawRectStartPoint.X, drawRectEndPoint.X), Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y));
                drawRectStartPoint = newStart;
                drawRectEndPoint = newEnd;
                //限制选区不超出pdf边界

                System.Windows.Point startScreen = rootCanvas.PointToScreen(drawRectStartPoint);
                System.Windows.Point endScreen = rootCanvas.PointToScreen(drawRectEndPoint);
                // Width and height are measured before clamping. The alignment region below uses
                // them to restore the size when both corners collapse onto one bound.
                double width = Math.Abs(startScreen.X - endScreen.X);
                double height = Math.Abs(startScreen.Y - endScreen.Y);
                // Each corner is clamped into the rectangle between the PDF corner points. With a
                // left bound of (200,100), a start of (150,80) becomes (200,100).
                if (startScreen.X < PDFLeftScreenCornerPoint.X)
                {
                    startScreen.X = PDFLeftScreenCornerPoint.X;
                }
                if (startScreen.Y < PDFLeftScreenCornerPoint.Y)
                {
                    startScreen.Y = PDFLeftScreenCornerPoint.Y;
                }
                if (startScreen.X > PDFRightScreenCornerPoint.X)
                {
                    startScreen.X = PDFRightScreenCornerPoint.X;
                }
                if (startScreen.Y > PDFRightScreenCornerPoint.Y)
                {
                    startScreen.Y = PDFRightScreenCornerPoint.Y;
                }

                if (endScreen.X > PDFRightScreenCornerPoint.X)
                {
                    endScreen.X = PDFRightScreenCornerPoint.X;
                }
                if (endScreen.Y > PDFRightScreenCornerPoint.Y)
                {
                    endScreen.Y = PDFRightScreenCornerPoint.Y;
                }
                if (endScreen.X < PDFLeftScreenCornerPoint.X)
                {
                    endScreen.X = PDFLeftScreenCornerPoint.X;
                }
                if (endScreen.Y < PDFLeftScreenCornerPoint.Y)
                {
                    endScreen.Y = PDFLeftScreenCornerPoint.Y;
                }

                #region 处理选区的边界对齐
                // When both X values were clamped onto the same bound, the original width is
                // restored inward. Example: a drag from x=50 to x=120 with a left bound of 200
                // clamps both to 200, then the end moves to 270.
                if (endScreen.X == startScreen.X && endScreen.X <= PDFLeftScreenCornerPoint.X)
                {
                    endScreen.X = endScreen.X + width;
                }
                else if (endScreen.X == startScreen.X && startScreen.X >= PDFRightScreenCornerPoint.X)
                {
                    startScreen.X = startScreen.X - width;
                }
                if (endScreen.Y == startScreen.Y && startScreen.Y >= PDFRightScreenCornerPoint.Y)
                {
                    startScreen.Y = startScreen.Y - height;
                }
                else if (endScreen.Y == startScreen.Y && endScreen.Y <= PDFRightScreenCornerPoint.Y)
                {
                    endScreen.Y = endScreen.Y + height;
                }
                #endregion

                // The clamped screen points go back into canvas coordinates, because drawRect and
                // the handles are placed on rootCanvas.
                drawRectStartPoint = rootCanvas.PointFromScreen(startScreen);
                drawRectEndPoint = rootCanvas.PointFromScreen(endScreen);
                var size = drawRectEndPoint - drawRectStartPoint;
                // A selection thinner than one unit in either direction grows by one in both X and
                // Y. A size of (0,40) becomes (1,41).
                if (size.X < 1 || size.Y < 1)
                {
                    drawRectEndPoint = new System.Windows.Point(drawRectEndPoint.X + 1, drawRectEndPoint.Y + 1);
                }
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);
                // isUpdate is false, so eight new PointControls are added to the canvas and stored
                // in the handle fields.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, false);
                // After release the mask switches to the pathBGDark brush from the window
                // resources.
                mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;
            }

            // isUserDragResize is set by UserDragMove. Releasing the button ends the resize, makes
            // the collapsed handles visible again, and moves them and the toolbar to the new
            // rectangle.
            if (isUserDragResize)
            {
                IsPagePointHasValue = false;

                isUserDragResize = false;
                ShowOrHidePointControl();
                RefreshTooBarPosion(drawRectEndPoint);
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
            }
        }


        /// <summary>
        /// A mouse move with the left button pressed whose source is the close button closes the
        /// window straight away, without waiting for the click.
        /// </summary>
        private void MaskWindow_PreviewMouseMove1(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && (e.OriginalSource is IconHorizontalTextCheckBox) && (e.OriginalSource as IconHorizontalTextCheckBox).Name == "btn_Close")
            {
                this.btn_Close_Click(sender, e);
                return;
            }
        }

        /// <summary>
        /// Every left press records the start position for mainPath_MouseMove, even after
        /// completion. A new selection starts only when none is completed and the press landed on a
        /// Path, which is the mask.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var startP = e.GetPosition(rootCanvas);
            vectorDragStart = new Vector(startP.X, startP.Y);
            if (!isDrawRectCompleted)
            {
                if ((e.Source is Path))
                {
                    isBeginSelectRect = true;
                    drawRectStartPoint = e.GetPosition(rootCanvas);
                    // The rectangle starts with zero size at the press point, so the first drag
                    // update grows it from there.
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectStartPoint);
                }
            }
        }

        /// <summary>
        /// Handles a handle drag that PointControl reports through its static event. The rectangle
        /// side or corner named by the handle's PosionType moves by the pointer's change since the
        /// last call.
        /// </summary>
        private void UserDragMove(object o, MouseEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            IsPagePointHasValue = false;
            try
            {
                PointControl p = o as PointControl;
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                if (o is PointControl)
                {

                    if ((o as PointControl) == null)
                    {
                        return;
                    }

                    var dragMoverControlPoint = e.GetPosition(rootCanvas);
                    Point dragMoverControlPointScreen = rootCanvas.PointToScreen(dragMoverControlPoint);
                    // Pointer positions outside the PDF bounds are ignored. The rectangle keeps
                    // its last size until the pointer comes back inside.
                    if (dragMoverControlPointScreen.X < this.PDFLeftScreenCornerPoint.X || dragMoverControlPointScreen.Y < this.PDFLeftScreenCornerPoint.Y || dragMoverControlPointScreen.X > this.PDFRightScreenCornerPoint.X || dragMoverControlPointScreen.Y > this.PDFRightScreenCornerPoint.Y)
                    {
                        return;
                    }

                    // On the first move of a drag the handles are faded out and the start position
                    // is recorded. Because p1 equals that same point, the first move applies a
                    // zero delta.
                    if (!isUserDragResize)
                    {
                        ShowOrHidePointControl(Visibility.Collapsed);
                    }
                    var p1 = e.GetPosition(rootCanvas);
                    if (!isUserDragResize)
                    {
                        dragMoverStart = new Vector(dragMoverControlPoint.X, dragMoverControlPoint.Y);
                    }
                    isUserDragResize = true;
                    var dragMoverEnd = new Vector(p1.X, p1.Y);
                    // Example: a previous position of (400,300) and a current one of (410,295)
                    // give a delta of (10,-5). With RightBottomCorner the end corner moves by that
                    // amount.
                    var resizeDragMoverDistantVctor = Vector.Subtract(dragMoverEnd, dragMoverStart);
                    dragMoverStart = dragMoverEnd;
                    // Corners on the left or top move drawRectStartPoint and those on the right or
                    // bottom move drawRectEndPoint. The mixed corners split X and Y between the
                    // two points.
                    switch (p.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + resizeDragMoverDistantVctor.X, drawRectStartPoint.Y + resizeDragMoverDistantVctor.Y);
                            break;
                        case PointControlPosionEnum.TopMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + resizeDragMoverDistantVctor.Y);
                            break;
                        case PointControlPosionEnum.RightTopCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + resizeDragMoverDistantVctor.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X + resizeDragMoverDistantVctor.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + resizeDragMoverDistantVctor.X, drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightBottomCorner:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + resizeDragMoverDistantVctor.X, drawRectEndPoint.Y + resizeDragMoverDistantVctor.Y);
                            break;
                        case PointControlPosionEnum.BottomMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + resizeDragMoverDistantVctor.Y);
                            break;
                        case PointControlPosionEnum.LeftBottomCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + resizeDragMoverDistantVctor.X, drawRectStartPoint.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X, drawRectEndPoint.Y + resizeDragMoverDistantVctor.Y);
                            break;
                        case PointControlPosionEnum.LeftMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + resizeDragMoverDistantVctor.X, drawRectStartPoint.Y);
                            break;
                    }
                    // Rect built from two points spans both of them, so the hole stays correct
                    // even if a handle is dragged past the opposite side. The two fields may then
                    // no longer be ordered.
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);


                }
            }
            catch
            {
            }
        }

        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the mask, which runs MaskWindow_Closed and its detaching.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Detaching first stops the move-to-close path from calling back into this during
            // Close.
            this.PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            this.Close();
        }

        /// <summary>
        /// Once a selection exists, a press on the mask turns on move mode. Handled stops the
        /// bubbling event from reaching handlers further up the tree.
        /// </summary>
        private void mainPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!isDrawRectCompleted)//显示截图背景
            {
                return;
            }
            isUserDragMoveRect = true;
            e.Handled = true;
        }

        /// <summary>
        /// Moves the whole selection with the pointer while move mode is on and the left button is
        /// held over the mask.
        /// </summary>
        private void mainPath_MouseMove(object sender, MouseEventArgs e)
        {
            if (isUserDragMoveRect && e.LeftButton == MouseButtonState.Pressed && e.Source is Path)
            {
                IsPagePointHasValue = false;
                var p1 = e.GetPosition(rootCanvas);
                var endDrag = new Vector(p1.X, p1.Y);
                // The delta is previous minus current, so subtracting it below moves the rectangle
                // with the pointer. Example: (100,100) to (110,95) gives (-10,5), and a start of
                // (50,50) becomes (60,45).
                Vector dragMoveDistantVctor = Vector.Subtract(vectorDragStart, endDrag);
                // The position advances before the bounds checks. A step that is rejected is
                // dropped, not carried over to the next move.
                vectorDragStart = endDrag;

                var movedPoint = new Point(drawRectStartPoint.X - dragMoveDistantVctor.X, DrawRectStartPoint.Y - dragMoveDistantVctor.Y);
                var movedPointScreen = rootCanvas.PointToScreen(movedPoint);
                // Both moved corners must stay inside the PDF bounds in screen space. If either
                // would leave, the rectangle keeps its current place.
                if (movedPointScreen.X < PDFLeftScreenCornerPoint.X || movedPointScreen.Y < PDFLeftScreenCornerPoint.Y || movedPointScreen.X > PDFRightScreenCornerPoint.X || movedPointScreen.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }
                movedPoint = new Point(drawRectEndPoint.X - dragMoveDistantVctor.X, drawRectEndPoint.Y - dragMoveDistantVctor.Y);
                movedPointScreen = rootCanvas.PointToScreen(movedPoint);
                if (movedPointScreen.X < PDFLeftScreenCornerPoint.X || movedPointScreen.Y < PDFLeftScreenCornerPoint.Y || movedPointScreen.X > PDFRightScreenCornerPoint.X || movedPointScreen.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }

                drawRectStartPoint.X = drawRectStartPoint.X - dragMoveDistantVctor.X;
                drawRectStartPoint.Y = drawRectStartPoint.Y - dragMoveDistantVctor.Y;
                drawRectEndPoint.X = drawRectEndPoint.X - dragMoveDistantVctor.X;
                drawRectEndPoint.Y = drawRectEndPoint.Y - dragMoveDistantVctor.Y;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);
                // isUpdate true repositions the existing handles instead of adding new ones.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
            }
        }

        /// <summary>
        /// Shows or hides the handles through Opacity, giving 1 for Visible and 0 for any other
        /// value, so Hidden and Collapsed have the same effect. It does nothing if any handle is
        /// still null.
        /// </summary>
        internal void ShowOrHidePointControl(Visibility visibility = Visibility.Visible)
        {
            if (pointControlLeftTop == null || pointControlTop == null || pointControlRightTop == null || pointControlRight == null || pointControlBottomRight == null || pointControlBottom == null || pointControlBottomLeft == null || pointControlLeft == null)
            {
                return;
            }
            PointControl p1 = pointControlLeftTop;
            PointControl p2 = pointControlTop;
            PointControl p3 = pointControlRightTop;
            PointControl p4 = pointControlRight;
            PointControl p5 = pointControlBottomRight;
            PointControl p6 = pointControlBottom;
            PointControl p7 = pointControlBottomLeft;
            PointControl p8 = pointControlLeft;
            p1.Opacity = p2.Opacity = p3.Opacity = p4.Opacity = p5.Opacity = p6.Opacity = p7.Opacity = p8.Opacity = (visibility == Visibility.Visible) ? 1 : 0;

        }

        /// <summary>
        /// Works out the four corners and four edge midpoints of the rectangle from min/max values.
        /// For (100,50)-(300,200), the top middle is (200,50) and the right middle is (300,125).
        /// </summary>
        private void AddOrUpdateDragPointControls(double minx, double miny, double maxx, double maxy, bool isUpdate = true)
        {
            Point pointLeftTop = new Point(minx, miny);
            Point pointTop = new Point(minx + (maxx - minx) / 2, miny);
            Point pointRightTop = new Point(maxx, miny);
            Point pointRight = new Point(maxx, miny + (maxy - miny) / 2);
            Point pointRightBottom = new Point(maxx, maxy);
            Point pointBottom = new Point(minx + (maxx - minx) / 2, maxy);
            Point pointLeftBottom = new Point(minx, maxy);
            Point pointLeft = new Point(minx, miny + (maxy - miny) / 2);
            // With isUpdate false, eight new controls go onto the canvas and replace the stored
            // references. With true, the existing controls only move.
            if (!isUpdate)
            {
                AddPC(pointLeftTop, PointControlPosionEnum.LeftTopCorner);
                AddPC(pointTop, PointControlPosionEnum.TopMiddle);
                AddPC(pointRightTop, PointControlPosionEnum.RightTopCorner);
                AddPC(pointRight, PointControlPosionEnum.RightMiddle);
                AddPC(pointRightBottom, PointControlPosionEnum.RightBottomCorner);
                AddPC(pointBottom, PointControlPosionEnum.BottomMiddle);
                AddPC(pointLeftBottom, PointControlPosionEnum.LeftBottomCorner);
                AddPC(pointLeft, PointControlPosionEnum.LeftMiddle);
            }
            else
            {
                UpdatePC(pointControlLeftTop, pointLeftTop, PointControlPosionEnum.LeftTopCorner);
                UpdatePC(pointControlTop, pointTop, PointControlPosionEnum.TopMiddle);
                UpdatePC(pointControlRightTop, pointRightTop, PointControlPosionEnum.RightTopCorner);
                UpdatePC(pointControlRight, pointRight, PointControlPosionEnum.RightMiddle);
                UpdatePC(pointControlBottomRight, pointRightBottom, PointControlPosionEnum.RightBottomCorner);
                UpdatePC(pointControlBottom, pointBottom, PointControlPosionEnum.BottomMiddle);
                UpdatePC(pointControlBottomLeft, pointLeftBottom, PointControlPosionEnum.LeftBottomCorner);
                UpdatePC(pointControlLeft, pointLeft, PointControlPosionEnum.LeftMiddle);
            }
        }

        /// <summary>
        /// Creates one 10×10 handle with a drag behavior attached and stores it in the field that
        /// matches its position type.
        /// </summary>
        private void AddPC(Point point, PointControlPosionEnum posionTypee)
        {
            var p = new PointControl();
            // The large Z-index keeps the handle above the mask Path and the other canvas
            // children.
            p.SetValue(Canvas.ZIndexProperty, 999999);

            ControlDragBehavior dragBehaivor = new ControlDragBehavior();
            Interaction.GetBehaviors(p).Add(dragBehaivor);

            p.Height = 10;
            p.Width = 10;
            p.ControlPoint = point;
            p.PosionType = posionTypee;
            // Offsetting by half the size, 5, centers the handle on its point. A point at (100,50)
            // puts the handle's top-left at (95,45).
            p.SetValue(Canvas.LeftProperty, p.ControlPoint.X - 5);
            p.SetValue(Canvas.TopProperty, p.ControlPoint.Y - 5);
            rootCanvas.Children.Add(p);
            switch (posionTypee)
            {
                case PointControlPosionEnum.LeftTopCorner:
                    pointControlLeftTop = p;
                    break;
                case PointControlPosionEnum.TopMiddle:
                    pointControlTop = p;
                    break;
                case PointControlPosionEnum.RightTopCorner:
                    pointControlRightTop = p;
                    break;
                case PointControlPosionEnum.RightMiddle:
                    pointControlRight = p;
                    break;
                case PointControlPosionEnum.RightBottomCorner:
                    pointControlBottomRight = p;
                    break;
                case PointControlPosionEnum.BottomMiddle:
                    pointControlBottom = p;
                    break;
                case PointControlPosionEnum.LeftBottomCorner:
                    pointControlBottomLeft = p;
                    break;
                case PointControlPosionEnum.LeftMiddle:
                    pointControlLeft = p;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves an existing handle so it is centered on the new point. A null handle is skipped.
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

        /// <summary>
        /// Places the toolbar under the selection's lower-right corner from the current rectangle
        /// fields, and keeps it inside SystemParameters.WorkArea.
        /// </summary>
        private void RefreshTooBarPosion(Point point)
        {
            // If the rectangle's bottom plus 50 reaches the work-area height, the toolbar is
            // pinned at height − 65. With a height of 1040 and a bottom of 1000, the toolbar's top
            // is 975.
            if (Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 50 >= SystemParameters.WorkArea.Height)
            {
                toolBar.SetValue(Canvas.TopProperty, SystemParameters.WorkArea.Height - 30 - 35);
            }
            else
            {
                toolBar.SetValue(Canvas.TopProperty, Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 5);
            }
            // The toolbar's right edge lines up with the rectangle's right edge. With a right edge
            // of 900 and a toolbar width of 400, the left is 500. If that would be zero or less,
            // the left becomes 30.
            var maxX = Math.Max(drawRectEndPoint.X, drawRectStartPoint.X);
            if (maxX - toolBar.ActualWidth <= 0)
            {
                maxX = 30;
            }
            else
            {
                if (maxX >= SystemParameters.WorkArea.Width)
                {
                    maxX = SystemParameters.WorkArea.Width - toolBar.ActualWidth;
                }
                else
                {
                    maxX = maxX - toolBar.ActualWidth;
                }
            }
            toolBar.SetValue(Canvas.LeftProperty, maxX);
        }

        public static void DEBUGOutput(string info)
        {
        }

        /// <summary>
        /// The export needs a completed selection, otherwise the user gets a message box. The task
        /// only queues work back onto the window's dispatcher, so all UI changes and the handler
        /// call run on the UI thread.
        /// </summary>
        private void btn_Play_Click(object sender, RoutedEventArgs e)
        {
            if (!isDrawRectCompleted)
            {
                CustomMessageBox.Info("请先选择截图区域", "确定", "", this, WindowStartupLocation.CenterOwner, false);
                return;
            }
            Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    //定格截图的时候，因为截图被绘制在Path对象 的笔刷上、工具条隐藏
                    toolBar.Visibility = Visibility.Hidden;
                    // The handles are faded out along with the toolbar before the export handler
                    // runs.
                    ShowOrHidePointControl(Visibility.Collapsed);

                    Point startScreen = rootCanvas.PointToScreen(drawRectStartPoint);
                    Point endScreen = rootCanvas.PointToScreen(drawRectEndPoint);
                    ExportPdfToPng7ClipHandler?.Invoke(this, 5);
                    return;
                }));


            });
        }
    }
}
