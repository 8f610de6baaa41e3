/*
 * Runs a selection overlay: a canvas holding a selection rectangle (rectangleFill with its inner
 * maskRectFill) and a toolbar that follows the selection's lower-right corner. The window's
 * preview mouse handlers see input before the child controls do. They let the user drag the whole
 * frame, resize a chosen drawn object, and track the end corner while a frame is being drawn. All
 * of this works on two shared corner points on the canvas, MouseStartMovePoint and MouseMovePoint,
 * which RefreshTooBarPosion also reads. Full screen and import copy those corners into this window
 * and raise events for the host, and the normal-screen handler writes the copies back;
 * SetFullScreen applies the actual full-screen state.
 */
using SELMELIO.Logs;
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SELMELIO.SpotLightLib.SpotLight.View
{
    /// <summary>
    /// SmartMaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SmartMaskWindow : Window, IDisposable
    {
        #region 自定义事件
        /// <summary>
        /// 当用户点击了全屏时触发
        /// </summary>
        public EventHandler<FullScreenEventArgs> WhenUserClickFullScreenHandler;
        /// <summary>
        /// 当用户点击恢复成普通窗口时触发
        /// </summary>
        public EventHandler<FullScreenEventArgs> WhenUserClickNormalScreenHandler;
        /// <summary>
        /// 当用户点击导入画板时触发
        /// </summary>
        public EventHandler<ExportBitmapEventArgs> WhenUserClickImportBlackBoardHandler;
        /// <summary>
        /// 重新显示此窗口
        /// </summary>
        public EventHandler ReOpenMaskWindowHandler;
        #endregion
        #region 属性区
        /// <summary>
        /// Object being resized by a left-button drag; while non-null, PreviewMouseMove reshapes
        /// its visual, and a press inside the mask, a release over rectangleFill or a move without
        /// the resize conditions resets it to null.
        /// </summary>
        private VisualObjectModel visualObjectModel;
        public int InitZoomLevel { get; set; }
        /// <summary>
        /// Copy of the canvas start corner taken before full screen or import, written back to the
        /// canvas when leaving full screen; starts at (-1, -1).
        /// </summary>
        private Point MouseStartMovePoint { get; set; } = new Point(-1, -1);
        private Point MouseMovePoint { get; set; } = new Point(-1, -1);
        /// <summary>
        /// Emptied on toolbar exit and on Dispose.
        /// </summary>
        private List<VisualObjectModel> visualObjectModels = new List<VisualObjectModel>();
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public SmartMaskWindow()
        {
            // Must run first, because the handlers below reach the named canvas and toolbar.
            InitializeComponent();
            //绑定菜单，获取当前状态事件
            this.Loaded += new RoutedEventHandler(MaskWindow_Loaded);
            //鼠标移动监听
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(RectangleFill_MouseLeftButtonDown);
            // Preview (tunnelling) events let the window handle moves and releases before the
            // canvas and its children do.
            this.PreviewMouseMove += MaskWindow_PreviewMouseMove;
            this.PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp;
            // The handler is empty, so this subscription has no effect.
            this.canvas.Loaded += Canvas_Loaded;
            this.PreviewKeyDown += MaskWindow_PreviewKeyDown;

        }
        /// <summary>
        /// 监听按键按下
        /// </summary>
        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape only closes the window; unlike the toolbar exit, it neither disposes the
            // canvas nor clears the object list.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        #region 窗体事件
        /// <summary>
        /// 画布加载事件
        /// </summary>
        private void Canvas_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        private void RectangleFill_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Position relative to the mask rectangle; the test below is strict, so with a width
            // of 200, X = 0 or X = 200 does not count as inside.
            Point point = e.GetPosition(canvas.rectangleFill.maskRectFill);
            if (point.X > 0 && point.X < canvas.rectangleFill.maskRectFill.ActualWidth && point.Y > 0 && point.Y < canvas.rectangleFill.maskRectFill.ActualHeight)
            {
                visualObjectModel = null;
            }
            // A frame drag starts only when a Rectangle is hit, the canvas allows dragging and the
            // left button is down.
            if (e.Source is Rectangle && canvas.isCanDragMove && e.ButtonState == MouseButtonState.Pressed)
            {
                // The fill becomes nearly invisible (white at 0.01 opacity) and the mask collapses
                // for the drag; mouse-up makes the mask visible again.
                canvas.rectangleFill.Background = new SolidColorBrush(Colors.White);
                canvas.rectangleFill.Opacity = 0.01;
                canvas.rectangleFill.maskRectFill.Visibility = Visibility.Collapsed;
                // Window-relative start of the drag; PreviewMouseMove subtracts this from each new
                // position.
                Point detMousePoint = e.GetPosition(this);
                canvas.vectorStart = new Vector(detMousePoint.X, detMousePoint.Y);
                canvas.IsUserDrag = true;
                this.Cursor = Cursors.SizeAll;
                this.canvas.Cursor = Cursors.SizeAll;
                canvas.rectangleFill.Cursor = Cursors.SizeAll;
                canvas.rectangleFill.maskRectFill.Cursor = Cursors.SizeAll;
                canvas.IsUserDragUpdate = true;
            }
        }

        /// <summary>
        /// 点击导入画板按钮事件
        /// </summary>
        private void ToolBar_ImportBoard(object sender, EventArgs e)
        {
            // Import is ignored until the frame has been fully drawn; frame dragging is then
            // switched off and the corners are saved for a later restore.
            if (!canvas.isDrawCompleted) return;

            canvas.isCanDragMove = false;
            this.MouseMovePoint = canvas.MouseMovePoint;
            this.MouseStartMovePoint = canvas.MouseStartMovePoint;
            this.WhenUserClickImportBlackBoardHandler?.Invoke(sender, new ExportBitmapEventArgs(canvas.bitmap));
        }
        /// <summary>
        /// 鼠标光标进入事件
        /// </summary>
        private void ToolBar_MouseEnter(object sender, MouseEventArgs e)
        {
            // Taking capture on the toolbar and releasing it at once drops any capture another
            // element held, so the toolbar receives the mouse.
            this.toolBar.CaptureMouse();
            this.toolBar.ReleaseMouseCapture();
            this.canvas.rectangleFill.ReleaseMouseCapture();
        }
        /// <summary>
        /// 退出事件
        /// </summary>
        private void ToolBar_Exit(object sender, EventArgs e)
        {
            // Unlike Escape, exit disposes the canvas and clears the list before closing.
            canvas?.Dispose();
            visualObjectModels.Clear();
            Close();
        }
        /// <summary>
        /// 鼠标抬起,刷新工具栏位置
        /// </summary>
        private void canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.RefreshTooBarPosion();
        }

        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release over the fill ends any object resize.
            if (e.Source.Equals(canvas.rectangleFill)) visualObjectModel = null;
            // Ends a frame drag: the SizeAll cursors set on press go back to Arrow and the mask is
            // shown again.
            if (canvas.IsUserDrag)
            {
                this.Cursor = Cursors.Arrow;
                this.canvas.Cursor = Cursors.Arrow;
                canvas.rectangleFill.Cursor = Cursors.Arrow;
                canvas.rectangleFill.maskRectFill.Cursor = Cursors.Arrow;
                canvas.IsUserDrag = false;
                canvas.rectangleFill.maskRectFill.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Handles each move in three independent steps, resizing an object, following a new
        /// frame's end corner, and dragging the whole frame, and then always repositions the
        /// toolbar.
        /// </summary>
        private void MaskWindow_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point p1 = new Point();
            Point p2;
            if (this.visualObjectModel != null)
            {
                // Most objects keep their recorded start point as the fixed corner; a mosaic gets
                // an empty point here, which is replaced below by its own InkCanvas Left/Top.
                var point = this.visualObjectModel.UserOperate != SELMELIO.Enums.UserDrawOpreateType.Mosaic ? this.visualObjectModel.MouseStartPoint : new Point();
                p1 = point;
                p2 = e.GetPosition(canvas.rectangleFill.maskRectFill);
                // X is accepted on both edges, but Y only below the height, so Y equal to the
                // height drops the move.
                if (p2.X >= 0 && p2.X <= canvas.rectangleFill.maskRectFill.ActualWidth && p2.Y >= 0 && p2.Y < canvas.rectangleFill.maskRectFill.ActualHeight)
                {
                    // Resizing needs the left button held and the fill's editing mode set to None;
                    // anything else releases the object.
                    if (e.LeftButton == MouseButtonState.Pressed && canvas.rectangleFill.EditingMode == Capture.Enums.InkCanvasEditingMode.None)
                    {
                        if (this.visualObjectModel == null) this.visualObjectModel = canvas.rectangleFill.UserPaintObjects.LastOrDefault();
                        if (this.visualObjectModel == null) return;
                        double pLeft = (double)this.visualObjectModel.VisualObject.GetValue(InkCanvas.LeftProperty);
                        double pTop = (double)this.visualObjectModel.VisualObject.GetValue(InkCanvas.TopProperty);
                        if (this.visualObjectModel.UserOperate == SELMELIO.Enums.UserDrawOpreateType.Mosaic)
                            p1 = new Point(pLeft, pTop);
                        if (this.visualObjectModel != null && this.visualObjectModel.VisualObject != null)
                        {
                            // Normalises the two points into a box. For example, p1 = (100, 80)
                            // and p2 = (40, 120) give width 60, height 40, Left 40 and Top 80.
                            this.visualObjectModel.VisualObject.Width = Math.Abs(p1.X - p2.X);
                            this.visualObjectModel.VisualObject.Height = Math.Abs(p1.Y - p2.Y);
                            this.visualObjectModel.VisualObject.SetValue(InkCanvas.TopProperty, p1.Y > p2.Y ? p2.Y : p1.Y);
                            this.visualObjectModel.VisualObject.SetValue(InkCanvas.LeftProperty, p1.X > p2.X ? p2.X : p1.X);
                        }
                    }
                    else
                    {
                        this.visualObjectModel = null;
                    }
                }
            }
            // While a new frame is being drawn, its end corner follows the pointer in canvas
            // coordinates and the canvas is redrawn.
            if (canvas.isStartDraw)
            {
                canvas.MouseMovePoint = e.GetPosition(canvas);
                canvas.InvalidateVisual();
            }
            //移动整体帧矩形
            if (canvas.isCanDragMove && canvas.IsUserDrag)
            {
                Point mousePoint = e.GetPosition(this);
                this.TranslatePoint(mousePoint, canvas.rectangleFill);
                Vector newVector = new Vector(mousePoint.X, mousePoint.Y);
                Vector deta = Vector.Subtract(newVector, canvas.vectorStart);
                canvas.vectorStart = newVector;
                canvas.MouseStartMovePoint = new Point(canvas.MouseStartMovePoint.X + deta.X, canvas.MouseStartMovePoint.Y + deta.Y);
                canvas.MouseMovePoint = new Point(canvas.MouseMovePoint.X + deta.X, canvas.MouseMovePoint.Y + deta.Y);
                canvas.InvalidateVisual();
            }
            this.RefreshTooBarPosion();
        }
        #endregion
        #region 事件
        /// <summary>
        /// 窗体加载事件
        /// </summary>
        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Toolbar handlers are attached once the window has loaded.
            toolBar.Exit += ToolBar_Exit;//退出
            toolBar.LightOn += ToolBar_LightOn;//开灯
            toolBar.LightOff += ToolBar_LightOff;//关灯
            toolBar.FullScreen += ToolBar_FullScreen;//全屏
            toolBar.NormaoScreen += ToolBar_NormaoScreen;//恢复
            toolBar.MouseEnter += ToolBar_MouseEnter;//光标进入
            toolBar.ImportBoard += ToolBar_ImportBoard;//点击导入画板按钮
        }
        /// <summary>
        /// 点击恢复原窗口
        /// </summary>
        private void ToolBar_NormaoScreen(object sender, EventArgs e)
        {
            // Does nothing unless the fill is in full screen. Otherwise it notifies the host with
            // null arguments, restores the corners saved earlier, clears full screen, shows the
            // point controls and resets the scale to 1.
            if (!canvas.rectangleFill.IsFullScreen) return;
            this.canvas.rectangleFill.Cursor = Cursors.Arrow;
            this.WhenUserClickNormalScreenHandler?.Invoke(this, null);
            canvas.MouseMovePoint = MouseMovePoint;
            canvas.MouseStartMovePoint = MouseStartMovePoint;
            canvas.rectangleFill.IsFullScreen = false;
            canvas.ReShowNormal();
            canvas.ShowOrHidePointControl(Visibility.Visible);
            canvas.rectangleFill.UpdateUI(false);
            canvas.InvalidateVisual();
            this.RefreshTooBarPosion();
            this.canvas.rectangleFill.Scale = 1;
        }
        /// <summary>
        /// 点击全屏
        /// </summary>
        private void ToolBar_FullScreen(object sender, EventArgs e)
        {
            // Needs a completed frame. Dragging is disabled and the current corners are saved and
            // sent to the host; this window stays as it is until SetFullScreen is called.
            if (!canvas.isDrawCompleted) return;
            canvas.isCanDragMove = false;
            this.MouseMovePoint = canvas.MouseMovePoint;
            this.MouseStartMovePoint = canvas.MouseStartMovePoint;
            this.WhenUserClickFullScreenHandler?.Invoke(sender, new FullScreenEventArgs(MouseStartMovePoint, MouseMovePoint));
        }
        /// <summary>
        /// 关灯
        /// </summary>
        private void ToolBar_LightOff(object sender, EventArgs e)
        {
            // The toolbar's light-off and light-on buttons map straight to the canvas switch with
            // false and true.
            canvas.SetLightOnOrOff(false);
        }
        /// <summary>
        /// 开灯
        /// </summary>
        private void ToolBar_LightOn(object sender, EventArgs e)
        {
            canvas.SetLightOnOrOff(true);
        }
        /// <summary>
        /// 刷新工具栏位置
        /// </summary>
        private void RefreshTooBarPosion()
        {
            //获取鼠标右下角坐标
            double x = Math.Max(canvas.MouseMovePoint.X, canvas.MouseStartMovePoint.X);
            // x and y are the frame's lower-right corner, whichever way it was drawn.
            double y = Math.Max(canvas.MouseMovePoint.Y, canvas.MouseStartMovePoint.Y);
            //设置新的位置
            toolBar.Visibility = Visibility.Visible;
            // The toolbar is made visible and opaque on every call, not only when its position
            // changes.
            toolBar.Opacity = 1;
            // Within 50 px of the canvas bottom, the toolbar is lifted 35 px above the corner;
            // otherwise its top sits at the corner.
            if (canvas.ActualHeight - y <= 50)
            {
                toolBar.SetValue(Canvas.TopProperty, y - 35);
            }
            else
            {
                toolBar.SetValue(Canvas.TopProperty, y);
            }
            double toolBarX = x;
            // The left edge is set 360 px left of the corner unless the corner lies within the
            // toolbar's width of the canvas's left side, in which case it is set to 30.
            if (toolBarX - toolBar.ActualWidth <= 0)
            {
                toolBarX = 30;
            }
            else
            {
                toolBarX = toolBarX - 360;
            }
            toolBar.SetValue(Canvas.LeftProperty, toolBarX);
            // A z-index of 9999 keeps the toolbar above the canvas content.
            toolBar.SetValue(Panel.ZIndexProperty, 9999);
            double left = Convert.ToDouble(toolBar.GetValue(Canvas.LeftProperty));
            // Clamps the left edge to [30, canvas width − (toolbar Width + 30)]; if that range is
            // empty, the second check wins and sets maxLeft.
            double maxLeft = canvas.ActualWidth - (toolBar.Width + 30);
            if (left < 30) toolBar.SetValue(Canvas.LeftProperty, 30.0);
            if (left > maxLeft) toolBar.SetValue(Canvas.LeftProperty, maxLeft);

            double top = Convert.ToDouble(toolBar.GetValue(Canvas.TopProperty));
            // Same clamp for the top. For example, on a 1080-high canvas with y = 1060 the top is
            // first 1025; with a toolbar Height of 40, maxTop = 1010, so the top ends at 1010.
            double maxTop = canvas.ActualHeight - (toolBar.Height + 30);
            if (top < 30) toolBar.SetValue(Canvas.TopProperty, 30.0);
            if (top > maxTop) toolBar.SetValue(Canvas.TopProperty, maxTop);
        }
        #endregion
        /// <summary>
        /// 进行全屏显示
        /// </summary>
        public void SetFullScreen(Point leftTopPoint, Point rightBottomPoint, bool isWidthScal, double scale)
        {
            // Called from outside to enter full screen. It stores the scale and width flag on the
            // fill, marks it full screen and sets both corners.
            this.canvas.rectangleFill.Cursor = Cursors.Arrow;
            this.canvas.rectangleFill.Scale = scale;
            this.canvas.rectangleFill.IsWidth = isWidthScal;
            this.canvas.rectangleFill.IsFullScreen = true;
            this.canvas.isUpdate = true;
            canvas.MouseMovePoint = rightBottomPoint;
            canvas.MouseStartMovePoint = leftTopPoint;
            // Swaps the corners when the "right-bottom" point is nearer the origin. For example,
            // leftTop (500, 400) and rightBottom (100, 50) give 12500 < 410000, so they swap.
            if (canvas.MouseMovePoint.X * canvas.MouseMovePoint.X + canvas.MouseMovePoint.Y * canvas.MouseMovePoint.Y < canvas.MouseStartMovePoint.X * canvas.MouseStartMovePoint.X + canvas.MouseStartMovePoint.Y * canvas.MouseStartMovePoint.Y)
            {
                Point tempP = canvas.MouseMovePoint;
                canvas.MouseMovePoint = canvas.MouseStartMovePoint;
                canvas.MouseStartMovePoint = tempP;
            }
            canvas.InvalidateVisual();
            canvas.rectangleFill.UpdateUI(true);
            this.RefreshTooBarPosion();
            // Point controls are hidden in full screen; ToolBar_NormaoScreen shows them again.
            canvas.ShowOrHidePointControl(Visibility.Hidden);
            canvas.ZoomInImage(isWidthScal, scale);
        }

        #region Implementing IDisposable

        /// <summary>
        /// Set after the first Dispose call so later calls do nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposeManageResourse">true if need to dispose managed object</param>
        protected virtual void Dispose(bool disposeManageResourse)
        {
            if (!_disposed)
            {
                if (disposeManageResourse)
                {
                    // Failures during cleanup are written to the console and not rethrown;
                    // _disposed is still set afterwards.
                    try
                    {
                        canvas?.Dispose();
                        visualObjectModels.Clear();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("error:" + ex.Message);
                    }
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            try
            {
                Dispose(true);
                GC.SuppressFinalize(true);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message);
            }
        }

        /// <summary>
        /// The finalizer passes false, so it only sets the flag and leaves the canvas and list
        /// untouched.
        /// </summary>
        ~SmartMaskWindow()
        {
            Dispose(false);
        }

        #endregion
    }

    /// <summary>
    /// Carries the canvas bitmap to WhenUserClickImportBlackBoardHandler subscribers.
    /// </summary>
    public class ExportBitmapEventArgs : EventArgs
    {
        public System.Drawing.Bitmap Source { get; set; }
        public ExportBitmapEventArgs(System.Drawing.Bitmap bitmap)
        {
            Source = bitmap;
        }
    }
}
