/*
 * Floating thumbnail window that shows an image with a movable selection rectangle over it, plus a
 * bottom bar for dragging the window itself. The owner loads the image with UpdateThumbImg and
 * places the selection with MoveRect, using fractions of the image area. When the user drags the
 * selection, the image container's mouse handlers move it in container pixels and report
 * fractional rectangles through OnRectMoveStart, OnRectMoving and OnRectMoveEnd. Mouse handlers
 * are attached on Loaded and detached on Unloaded. Dragging the bottom bar moves the window and
 * stops RefreshPosition from placing it beside its placement target again.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using System.Drawing;
using SELMELIO.LocalDB;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using SELMELIO.Windows;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    ///     TextBookThumbWin.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookThumbWin : WindowOverlay
    {
        /// <summary>
        /// Result of the last hit test on the selection, taken on mouse down and on moves outside a
        /// drag; a drag only moves the rectangle while this is Body.
        /// </summary>
        private MouseHitType _mouseHitType;
        /// <summary>
        /// True from a mouse down inside the selection until the next mouse up on the container;
        /// while true, moves shift the rectangle instead of only updating the cursor.
        /// </summary>
        private bool _isRectInDrag;
        /// <summary>
        /// Container coordinates of the last processed drag position, so each move applies only the
        /// delta since the previous one.
        /// </summary>
        private Point _rectLastPoint;
        /// <summary>
        /// Screen pixel position from the WinForms cursor at the bottom-bar press, used to measure
        /// how far the pointer has travelled before a window drag starts.
        /// </summary>
        private bool _isWinInDrag;
        private System.Drawing.Point _winLastPoint;
        /// <summary>
        /// Once set by a bottom-bar drag, it makes RefreshPosition return early, so the window
        /// stays where the user dropped it.
        /// </summary>
        private bool _isWinDragged;


        /// <summary>
        /// 当区域移动时发送的事件
        /// </summary>
        internal event SELMELIO.Utilities.EventHandler<RectMoveEventArgs> OnRectMoving;
        /// <summary>
        /// 当区域开始移动时触发的事件
        /// </summary>
        internal event SELMELIO.Utilities.EventHandler<RectMoveEventArgs> OnRectMoveStart;
        /// <summary>
        /// 当区域结束移动时触发的事件
        /// </summary>
        internal event SELMELIO.Utilities.EventHandler<RectMoveEventArgs> OnRectMoveEnd;
        /// <summary>
        /// 点击恢复按钮时触发的事件
        /// </summary>
        internal event SELMELIO.Utilities.EventHandler<EventArgs> OnRestoreClick;


        public TextBookThumbWin()
        {
            InitializeComponent();
            // Mouse handlers are attached only after load, when the named child elements exist.
            Loaded += ThumbWin_Loaded;
            Unloaded += ThumbWin_Unloaded;
        }

        /// <summary>
        /// 更新图片缩略图
        /// </summary>
        /// <param name="imagePath">新图片的地址</param>
        internal void UpdateThumbImg(string imagePath)
        {
            // The container stays collapsed if the bitmap cannot be created, so the old image and
            // selection are not shown with a failed source.
            dragContainer.Visibility = Visibility.Collapsed;
            try
            {
                thumbImage.Source = ImageHelper.CreateBitmapImage(imagePath);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"图片创建位图对象失败：{ex}");
                return;
            }
            dragContainer.Visibility = Visibility.Visible;
            // Queued at Render priority rather than called inline, so the window is placed in a
            // later dispatcher pass, once its size can reflect the new image.
            thumbImage.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(RefreshPosition));
        }

        /// <summary>
        ///  移动区域
        /// </summary>
        /// <param name="rect"></param>
        internal void MoveRect(RectangleF rect)
        {
            // The rect is in fractions of the container, e.g. a 300x200 container with X 0.1, Y
            // 0.2, Width 0.5, Height 0.25 gives left 30, top 40, width 150 and height 50; before
            // layout the actual sizes are 0 and everything collapses to 0.
            double actualHeight = dragContainer.ActualHeight;
            double actualWidth = dragContainer.ActualWidth;

            Canvas.SetLeft(rectSelection, rect.X * actualWidth);
            Canvas.SetTop(rectSelection, rect.Y * actualHeight);
            rectSelection.Width = rect.Width * actualWidth;
            rectSelection.Height = rect.Height * actualHeight;
        }

        private void ThumbWin_Loaded(object sender, RoutedEventArgs e)
        {
            AddEvent();
        }

        private void ThumbWin_Unloaded(object sender, RoutedEventArgs e)
        {
            // The lifecycle handlers are removed as well, so a later Loaded does not attach the
            // mouse handlers a second time.
            Loaded -= ThumbWin_Loaded;
            Unloaded -= ThumbWin_Unloaded;
            RemoveEvent();
        }

        private void AddEvent()
        {
            // Detaching first keeps repeated calls from stacking duplicate handlers, which would
            // fire each move twice.
            RemoveEvent();
            //区域移动的事件
            dragContainer.MouseDown += DragContainer_MouseLeftButtonDown;
            dragContainer.MouseUp += DragContainer_MouseLeftButtonUp;
            dragContainer.MouseMove += DragContainer_MouseMove;

            //底部栏按钮操作的事件
            bottomBar.MouseLeftButtonDown += BottomBar_MouseLeftButtonDown;
            bottomBar.MouseMove += BottomBar_MouseMove;
            bottomBar.MouseLeftButtonUp += BottomBar_MouseLeftButtonUp;
        }

        private void RemoveEvent()
        {
            //区域移动的事件
            dragContainer.MouseDown -= DragContainer_MouseLeftButtonDown;
            dragContainer.MouseUp -= DragContainer_MouseLeftButtonUp;
            dragContainer.MouseMove -= DragContainer_MouseMove;

            //底部栏按钮操作的事件
            bottomBar.MouseLeftButtonDown -= BottomBar_MouseLeftButtonDown;
            bottomBar.MouseMove -= BottomBar_MouseMove;
            bottomBar.MouseUp -= BottomBar_MouseLeftButtonUp;
        }

        /// <summary>
        /// 关闭按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 恢复按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRestore_OnClick(object sender, RoutedEventArgs e)
        {
            OnRestoreClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 底部栏的鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BottomBar_MouseMove(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
            // The threshold is 4 screen pixels on either axis, e.g. a press at (100,100) and a
            // move to (103,105) starts a drag because Y moved by 5.
            if (_isWinInDrag)
            {
                var currentPoint = System.Windows.Forms.Cursor.Position;
                if (Math.Abs(currentPoint.X - _winLastPoint.X) > 4 ||
                    Math.Abs(currentPoint.Y - _winLastPoint.Y) > 4)
                {
                    _isWinDragged = true;
                    // DragMove keeps control until the button is released, so the manual call
                    // below clears the press state afterwards.
                    DragMove();
                    //鼠标左键按下的时候拖动完窗口，松开鼠标不会再触发左键松开的事件
                    BottomBar_MouseLeftButtonUp(null, null);
                }
            }
        }

        /// <summary>
        /// 底部栏的鼠标左键按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BottomBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isWinInDrag = true;
            _winLastPoint = System.Windows.Forms.Cursor.Position;
        }

        /// <summary>
        /// 底部栏的鼠标左键松开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BottomBar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isWinInDrag = false;
            _winLastPoint = System.Drawing.Point.Empty;
        }

        /// <summary>
        /// 整个图片区域上鼠标左键按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // MouseDown fires for every button, so middle and extra buttons are filtered out here.
            if (e.ChangedButton != MouseButton.Left && e.ChangedButton != MouseButton.Right)
                return;

            _mouseHitType = SetHitType(rectSelection, Mouse.GetPosition(dragContainer));
            var cursor = GetMouseCursor(_mouseHitType);
            if (Cursor != cursor)
            {
                Cursor = cursor;
            }
            // A press outside the selection only updates the cursor and does not start a drag or
            // raise OnRectMoveStart.
            if (_mouseHitType == MouseHitType.None)
            {
                return;
            }

            // Capturing the mouse keeps move and up events coming to the drag even when the
            // pointer leaves the rectangle.
            rectSelection.CaptureMouse();
            _rectLastPoint = e.GetPosition(dragContainer);
            _isRectInDrag = true;
            OnRectMoveStart?.Invoke(null, null);
        }

        /// <summary>
        /// 整个图片区域上鼠标左键松开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left && e.ChangedButton != MouseButton.Right)
                return;

            _isRectInDrag = false;
            rectSelection.ReleaseMouseCapture();
            OnRectMoveEnd?.Invoke(null, null);
        }

        /// <summary>
        /// 图片区域上拖动的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragContainer_MouseMove(object sender, MouseEventArgs e)
        {
            // Outside a drag, moves only refresh the hit type and cursor so the pointer shows the
            // move cursor over the selection.
            if (!_isRectInDrag)
            {
                _mouseHitType = SetHitType(rectSelection, Mouse.GetPosition(dragContainer));
                var cursor = GetMouseCursor(_mouseHitType);
                if (Cursor != cursor)
                {
                    Cursor = cursor;
                }
                return;
            }
            Point point = e.GetPosition(dragContainer);

            // Deltas come from the previous move, e.g. last (50,50) and now (53,48) shift the
            // rectangle 3 right and 2 up.
            double xChange = point.X - _rectLastPoint.X;
            double yChange = point.Y - _rectLastPoint.Y;

            double rectLeft = Canvas.GetLeft(rectSelection);
            double rectTop = Canvas.GetTop(rectSelection);
            double rectWidth = rectSelection.Width;
            double rectHeight = rectSelection.Height;

            switch (_mouseHitType)
            {
                case MouseHitType.Body:
                    rectLeft += xChange;
                    rectTop += yChange;
                    break;
            }

            if (rectWidth < 0 || rectHeight < 0)
                return;

            Canvas.SetLeft(rectSelection, rectLeft);
            Canvas.SetTop(rectSelection, rectTop);
            rectSelection.Width = rectWidth;
            rectSelection.Height = rectHeight;
            _rectLastPoint = point;

            double actualHeight = dragContainer.ActualHeight;
            double actualWidth = dragContainer.ActualWidth;

            // Container 400x300 with left 40, top 60, width 200, height 150 gives X 0.1, Y
            // (300-60)/300 = 0.8, Width 0.5, Height 0.5; Y is counted from the bottom edge.
            var rect = new RectangleF
            {
                X = (float)(rectLeft / actualWidth),
                Y = (float)((actualHeight - rectTop) / actualHeight),
                Width = (float)(rectWidth / actualWidth),
                Height = (float)(rectHeight / actualHeight),
            };
            // Subscribers run in a later dispatcher pass, after this handler returns, with a copy
            // of the struct rect.
            Dispatcher?.BeginInvoke(new Action(() =>
            {
                OnRectMoving?.Invoke(this, new RectMoveEventArgs(rect));
            }));
        }

        /// <summary>
        /// 覆盖父类，刷新位置，窗口显示在目标元素的底部
        /// </summary>
        protected override void RefreshPosition()
        {
            if (_isWinDragged)
            {
                return;
            }
            if (PlacementTarget == null)
                return;

            // The target's Tag, when it is a visible FrameworkElement, chooses the side on which
            // the window is placed.
            var border = PlacementTarget.Tag as FrameworkElement;

            var startPoint = PlacementTarget.PointToScreen(new Point(0, 0));
            //得到分辨率转换矩阵
            var matrix = VisualHelper.GetTransformFromDevice(PlacementTarget);
            // The screen point is in device pixels; the matrix turns it into the
            // device-independent units used by Left and Top.
            startPoint = matrix.Transform(startPoint);
            Point rightBottom = new Point(startPoint.X + PlacementTarget.ActualWidth, startPoint.Y + PlacementTarget.ActualHeight);
            Point leftTop = new Point(startPoint.X, startPoint.Y);

            // With a target at x 1000 and 60 wide and a window 200 wide, a hidden Tag element
            // gives Left 860, aligning right edges; otherwise Left is 800, just left of the
            // target. Bottoms align in both cases.
            if (border != null && border.Visibility != Visibility.Visible)
            {
                Left = leftTop.X + PlacementTarget.ActualWidth - ActualWidth;
                Top = rightBottom.Y - ActualHeight;
            }
            else
            {
                Left = leftTop.X - ActualWidth;
                Top = rightBottom.Y - ActualHeight;
            }
        }

        /// <summary>
        /// 检测鼠标在矩形上的位置情况输出到枚举MouseHitType型变量mouseHitType里
        /// </summary>
        private static MouseHitType SetHitType(System.Windows.Shapes.Rectangle rect, Point point)
        {
            double left = Canvas.GetLeft(rect);
            double top = Canvas.GetTop(rect);
            double right = left + rect.Width;
            double bottom = top + rect.Height;

            // Strict comparisons put points on the edge outside, e.g. with left 10 and width 20, x
            // 10 and x 30 give None and x 11 gives Body.
            if (point.X <= left || point.X >= right || point.Y <= top || point.Y >= bottom)
                return MouseHitType.None;

            return MouseHitType.Body;
        }

        /// <summary>
        /// 获取矩形拖动的光标
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static Cursor GetMouseCursor(MouseHitType type)
        {
            // Maps each hit type to a cursor: arrow for none, move for the body, and sizing arrows
            // for corners and edges.
            Cursor cursor = Cursors.Arrow;
            switch (type)
            {
                case MouseHitType.None:
                    cursor = Cursors.Arrow;
                    break;
                case MouseHitType.Body:
                    cursor = Cursors.ScrollAll;
                    break;
                case MouseHitType.UpperLeft:
                case MouseHitType.LowerRight:
                    cursor = Cursors.SizeNWSE;
                    break;
                case MouseHitType.UpperRight:
                case MouseHitType.LowerLeft:
                    cursor = Cursors.SizeNESW;
                    break;
                case MouseHitType.Top:
                case MouseHitType.Bottom:
                    cursor = Cursors.SizeNS;
                    break;
                case MouseHitType.Left:
                case MouseHitType.Right:
                    cursor = Cursors.SizeWE;
                    break;
            }
            return cursor;
        }
    }

    class RectMoveEventArgs : EventArgs
    {
        /// <summary>
        /// Fractions of the thumbnail container as computed in DragContainer_MouseMove, with Y
        /// counted from the bottom edge.
        /// </summary>
        public RectangleF ThumbRect;

        public RectMoveEventArgs(RectangleF rect)
        {
            ThumbRect = rect;
        }
    }
}
