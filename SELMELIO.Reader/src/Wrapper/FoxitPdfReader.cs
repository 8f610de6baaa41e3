/*
 * Wraps the Foxit PDF ActiveX control so the host gets reader input as events in page coordinates,
 * and can convert mouse, screen and client points to page points. When a document opens, the
 * window that shows the pages is subclassed. OwnerWndProc then receives its mouse, key, scroll,
 * touch and gesture messages, builds event args with the page under the point and raises the
 * matching OnReader* event. A message goes on to the control unless a handler marked it handled.
 * Two-finger touch moves and zoom gestures become OnReaderTouchZoom by comparing the finger
 * distance with the one before it, and after each draw OnReaderDraw reports the visible page area.
 * The coordinate converters run their work on the control's thread through Invoke.
 */
using AxIxlaNia;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using System.Windows.Threading;

namespace SELMELIO.Reader.Wrapper
{
    /// <summary>
    /// Every OnReader* input event is raised from OwnerWndProc while a page window is hooked;
    /// OnReaderDraw is raised from the AfterDraw handler and from PerfReaderDraw.
    /// </summary>
    internal class FoxitPdfReader : AxFoxitPDFSDK
    {
        /// <summary>
        /// Mouse args carry the client point, the page point and the page index found for it;
        /// setting IsHandled stops the message from reaching the control.
        /// </summary>
        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseMove;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseWheel;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseDown;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseUp;

        /// <summary>
        /// Key args carry the virtual key combined with the modifier keys held at that moment;
        /// IsHandled works as for the mouse events.
        /// </summary>
        public event SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> OnReaderKeyDown;

        public event SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> OnReaderKeyUp;

        public event SELMELIO.Utilities.EventHandler<FoxitDrawEventArgs> OnReaderDraw;

        /// <summary>
        /// Touch args carry the client point in pixels, the page point, the page index, and that
        /// page's width and height (0 when no page was found).
        /// </summary>
        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchDown;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchUp;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchMove;

        /// <summary>
        /// Raised both from two-contact WM_TOUCH moves and from WM_GESTURE zoom messages, with the
        /// zoom direction and the middle point in client pixels.
        /// </summary>
        public event SELMELIO.Utilities.EventHandler<FoxitZoomEventArgs> OnReaderTouchZoom;

        public bool EnableQuickPaging
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// The window that is currently subclassed, or zero when none is; HookPdfWndProc and
        /// UnHookPdfWndProc always change it together with mOldWndProc.
        /// </summary>
        private IntPtr mHookedWnd = IntPtr.Zero;

        /// <summary>
        /// The procedure that was replaced by the hook: every message that is passed on is
        /// forwarded to it, and UnHookPdfWndProc puts it back.
        /// </summary>
        private IntPtr mOldWndProc = IntPtr.Zero;

        /// <summary>
        /// Held so the collector keeps the window procedure alive while it is hooked.
        /// </summary>
        private NativeMethods.WndProc mOwnerWndProc;

        /// <summary>
        /// The two touch points last seen, by contact id, for the two-finger zoom.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, Point> mTouchPoints = new System.Collections.Generic.Dictionary<int, Point>();

        /// <summary>
        /// Middle point, in client pixels, of the last WM_GESTURE message; DecodeGesture compares
        /// the next zoom message against it.
        /// </summary>
        private Point mGesturePoint;

        /// <summary>
        /// Finger distance of the last WM_GESTURE message, kept together with mGesturePoint.
        /// </summary>
        private int mGestureDistance;

        public FoxitPdfReader()
        {
            // Opening a document installs the window hook, and AfterDraw feeds OnReaderDraw.
            this.OnOpenDocument += this.FoxitPdfReader_OnOpenDocument;
            this.OnCloseDocument += this.FoxitPdfReader_OnCloseDocument;
            this.AfterDraw += this.FoxitPdfReader_AfterDraw;
        }

        protected override void Dispose(bool disposing)
        {
            // The previous window procedure is restored before the base class tears the control
            // down, so the window no longer calls into this object.
            if (disposing)
            {
                this.UnHookPdfWndProc();
            }
            base.Dispose(disposing);
        }

        public IntPtr SetCapture()
        {
            // The handle is read on the control's own thread; from any other thread the call
            // blocks until the UI thread returns it.
            return this.InvokeRequired ? (IntPtr)base.Invoke(new Func<IntPtr>(() => base.Handle), new object[0]) : base.Handle;
        }

        public bool ReleaseCapture()
        {
            return true;
        }

        public IntPtr GetReaderWnd()
        {
            // Same marshaling as SetCapture: the handle of the control itself, which
            // HookPdfWndProc uses to find the page window.
            return this.InvokeRequired ? (IntPtr)base.Invoke(new Func<IntPtr>(() => base.Handle), new object[0]) : base.Handle;
        }

        public Rectangle GetReaderRect()
        {
            if (this.InvokeRequired)
            {
                // The client rectangle is read on the UI thread when the caller is on another
                // thread.
                return (Rectangle)base.Invoke(new Func<Rectangle>(() => base.ClientRectangle), new object[0]);
            }
            return base.ClientRectangle;
        }

        public PointF GetPageMousePoint(ref int pageIndex)
        {
            pageIndex = -1;
            // Invoke runs the conversion on the control's thread, directly when called from it;
            // before the control has a handle the result is (0, 0) and pageIndex stays -1.
            if (!this.IsHandleCreated)
            {
                return new PointF(0f, 0f);
            }
            // A ref parameter cannot be used inside a lambda, so the page index goes through this
            // local. Invoke is synchronous, so the local is final when it is copied out below.
            int index = -1;
            PointF pagePoint = (PointF)base.Invoke(new Func<PointF>(() =>
            {
                PointF result = new PointF(0f, 0f);
                Point mousePosition = Control.MousePosition;
                // The check uses the raw mouse position. A negative coordinate, a DocumentType of
                // 3 or a null observer returns (0, 0) with the index left at -1.
                if (mousePosition.X < 0 || mousePosition.Y < 0 || this.DocumentType == 3 || this.observer == null)
                {
                    return result;
                }
                try
                {
                    // The hit test uses the same adjusted coordinates as the conversion below. An
                    // index outside 0..PageCount-1 is still copied to pageIndex, while the point
                    // stays (0, 0).
                    index = this.PXYtoFPDFPage(this.FPDFPageTofxPointX(mousePosition.X) + this.HCurPos, this.FPDFPageTofxPointY(mousePosition.Y) - this.VCurPos);
                    if (index >= 0 && index < this.PageCount)
                    {
                        // The mouse position is converted on the page the hit test landed on, as in
                        // the overload that takes a mouse point.
                        Point p = this.Page(index).ConvDeviceToPage(this.FPDFPageTofxPointX(mousePosition.X) + this.HCurPos, this.FPDFPageTofxPointY(mousePosition.Y) - this.VCurPos);
                        result = new PointF(p.X, p.Y);
                        LogHelper.Instance.Info("右键坐标像素点:" + index);
                        return result;
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    // Any failure in the hit test or the conversion is logged and gives (0, 0);
                    // index keeps whatever value the hit test had already set.
                    LogHelper.Instance.Info("圆角度:" + ex.Message);
                    LogHelper.Instance.Error(ex);
                    return result;
                }
            }), new object[0]);
            pageIndex = index;
            return pagePoint;
        }

        public PointF ScreenPointConvertPagePoint(Point screenPos, ref int pageIndex, ref float pageWidth, ref float pageHeight)
        {
            // As with the other converters, Invoke runs the work on the control's thread (directly
            // when called from it); before the control has a handle every ref parameter is left
            // unchanged and (0, 0) is returned.
            if (this.IsHandleCreated)
            {
                // These copies exist because ref parameters cannot be captured by the lambda. When
                // DocumentType is 3 or observer is null, index keeps the caller's value.
                int index = pageIndex;
                float width = pageWidth;
                float height = pageHeight;
                PointF pagePoint = (PointF)base.Invoke(new Func<Point, PointF>((Point position) =>
                {
                    PointF result = new PointF(0f, 0f);
                    height = 0f;
                    width = 0f;
                    // The width and height returned are always those of page 0, whatever page the
                    // point is on.
                    width = this.GetPageWidth(0);
                    height = this.GetPageHeight(0);
                    // The point starts as the position less the control's margin. For example,
                    // (120, 80) with a margin of 10 left and 5 top gives (110, 75).
                    result.X = position.X - this.Margin.Left;
                    result.Y = position.Y - this.Margin.Top;
                    // The scroll offsets are added only when Layout is 0 and Rotation is not 0; in
                    // every other case the margin-adjusted point is used as is.
                    if (this.Layout == 0 && this.Rotation != 0)
                    {
                        result.X += this.HCurPos;
                        result.Y += this.VCurPos;
                    }
                    try
                    {
                        if (this.DocumentType != 3 && this.observer != null)
                        {
                            index = this.PXYtoFPDFPage(this.FPDFPageTofxPointX(position.X) + this.HCurPos, this.FPDFPageTofxPointY(position.Y) - this.VCurPos);
                            // As a side effect, VisiblePageIndex is refreshed whenever the hit
                            // test runs.
                            this.VisiblePageIndex = this.GetVisiblePageIndex();
                            if (index >= 0)
                            {
                                // The size conversions replace the point only when the hit test
                                // found a page; with a negative index the margin-adjusted point is
                                // returned.
                                result = new PointF(this.FPDFPageTofxSizeX(result.X), this.FPDFPageTofxSizeY(result.Y));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error(ex);
                    }
                    return result;
                }), new object[] { screenPos });
                // The copies are written back only here, after Invoke has returned, and only when
                // the handle exists.
                pageIndex = index;
                pageWidth = width;
                pageHeight = height;
                return pagePoint;
            }
            return new PointF(0f, 0f);
        }

        public PointF GetPageMousePoint(Point mousePos, ref int pageIndex)
        {
            pageIndex = -1;
            if (this.IsHandleCreated)
            {
                int index = -1;
                PointF pagePoint = (PointF)base.Invoke(new Func<Point, PointF>((Point position) =>
                {
                    PointF result = new PointF(0f, 0f);
                    Point mousePosition = position;
                    // Negative input coordinates are rejected before any offset is added, and give
                    // (0, 0) with pageIndex -1.
                    if (mousePosition.X < 0 || mousePosition.Y < 0 || this.DocumentType == 3 || this.observer == null)
                    {
                        return result;
                    }
                    // The offset returned by PointToScreenLocation is added to the given point
                    // before the hit test.
                    Point point = this.PointToScreenLocation(position);
                    mousePosition.X += point.X;
                    mousePosition.Y += point.Y;
                    try
                    {
                        index = this.PXYtoFPDFPage(this.FPDFPageTofxPointX(mousePosition.X) + this.HCurPos, this.FPDFPageTofxPointY(mousePosition.Y) - this.VCurPos);
                        if (index >= 0 && index < this.PageCount)
                        {
                            // The device-to-page conversion uses the page the hit test landed on.
                            Point p = this.Page(index).ConvDeviceToPage(this.FPDFPageTofxPointX(mousePosition.X) + this.HCurPos, this.FPDFPageTofxPointY(mousePosition.Y) - this.VCurPos);
                            result.X = p.X;
                            result.Y = p.Y;
                            LogHelper.Instance.Info("计算坐标像素点:" + index + "_" + result.X + "_" + result.Y);
                            return result;
                        }
                        return result;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error(ex);
                        return result;
                    }
                }), new object[] { mousePos });
                // As in the other overload, an index outside the page range is still handed back,
                // with (0, 0) as the point.
                pageIndex = index;
                return pagePoint;
            }
            return new PointF(0f, 0f);
        }

        public void PerfReaderDraw()
        {
            // Raises OnReaderDraw at once, outside any draw. Unlike the AfterDraw path, an
            // exception from a handler reaches the caller here.
            this.InnerReaderDraw();
        }

        public Point PointToScreenEx(Point pClient)
        {
            int x = pClient.X;
            int y = pClient.Y;
            this.PointToScreenLocation(pClient);
            return new Point(x, y);
        }

        private void FoxitPdfReader_OnCloseDocument(object sender, _DFoxitPDFSDKEvents_OnCloseDocumentEvent e)
        {
            this.SetCurrentDevice("Window");
        }

        private void FoxitPdfReader_OnOpenDocument(object sender, _DFoxitPDFSDKEvents_OnOpenDocumentEvent e)
        {
            this.SetCurrentDevice("Window");
            // This runs on every open. HookPdfWndProc returns early when the page window is the
            // one already hooked.
            this.HookPdfWndProc();
        }

        /// <summary>
        /// Puts OwnerWndProc in front of the window that shows the pages (the control's first child
        /// window, or the control's own window) and registers it for touch.
        /// </summary>
        private void HookPdfWndProc()
        {
            IntPtr readerWnd = this.GetReaderWnd();
            // GW_CHILD gives the first child window of the control, which is taken to be the
            // window that shows the pages.
            IntPtr hWnd = NativeMethods.GetWindow(readerWnd, NativeMethods.GW_CHILD);
            if (hWnd == IntPtr.Zero)
            {
                hWnd = readerWnd;
            }
            // Hooking the same window twice would store the hook itself as the old procedure, so a
            // repeat call changes nothing.
            if (hWnd == this.mHookedWnd)
            {
                return;
            }
            // A different window may have been hooked before; its own procedure is restored first,
            // so only one window is ever subclassed.
            this.UnHookPdfWndProc();
            // The delegate is stored in a field before its function pointer is taken, so the
            // garbage collector cannot reclaim it while native code still calls it.
            this.mOwnerWndProc = this.OwnerWndProc;
            // SetWindowLongPtr returns the procedure it replaced. OwnerWndProc forwards messages
            // to it, and unhooking restores it.
            this.mOldWndProc = NativeMethods.SetWindowLongPtr(hWnd, NativeMethods.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(this.mOwnerWndProc));
            this.mHookedWnd = hWnd;
            // Registering the window for touch is what makes WM_TOUCH messages arrive for
            // DecodeTouch.
            NativeMethods.RegisterTouchWindow(hWnd, 0);
        }

        private void UnHookPdfWndProc()
        {
            // Nothing is hooked, so there is nothing to restore; Dispose and HookPdfWndProc call
            // this without checking first.
            if (this.mHookedWnd == IntPtr.Zero)
            {
                return;
            }
            // Restores the saved procedure, then clears both fields so a later hook starts from an
            // empty state.
            NativeMethods.SetWindowLongPtr(this.mHookedWnd, NativeMethods.GWL_WNDPROC, this.mOldWndProc);
            this.mHookedWnd = IntPtr.Zero;
            this.mOldWndProc = IntPtr.Zero;
        }

        private void FoxitPdfReader_AfterDraw(object sender, _DFoxitPDFSDKEvents_AfterDrawEvent e)
        {
            try
            {
                this.InnerReaderDraw();
            }
            catch (Exception ex)
            {
                // A failure in a draw handler is logged and not rethrown, so it cannot escape the
                // control's AfterDraw event.
                LogHelper.Instance.Error(ex.StackTrace);
            }
        }

        private void InnerReaderDraw()
        {
            Rectangle rectangle = this.ClientRectangle;
            Rectangle rect = rectangle;
            // The device context from GetDC is wrapped in a Graphics that is disposed in the
            // finally block, even if a handler throws.
            Graphics graphics = Graphics.FromHdc((IntPtr)this.GetDC());
            try
            {
                Rectangle r = this.m_ApplicationView.Bounds();
                Size size = this.m_ApplicationView.MinDocSize();
                // The offset is half of any amount by which the minimum document size exceeds the
                // view bounds. A minimum width of 1000 with a view width of 800 gives an X offset
                // of 100.
                rectangle.X = Math.Max(0, rectangle.X) + Convert.ToInt32((Math.Max(size.Width, r.Width) - r.Width) / 2.0);
                rectangle.Y = Math.Max(0, rectangle.Y) + Convert.ToInt32((Math.Max(size.Height, r.Height) - r.Height) / 2.0);
                rect.X = 0 - rectangle.X + this.Margin.Left;
                rect.Y = 0 - rectangle.Y + this.Margin.Top;
                // The visible page area is computed only when someone has subscribed.
                if (OnReaderDraw != null)
                {
                    OnReaderDraw(this, this.VisiblePageArea(this.ClientRectangle));
                }
            }
            finally
            {
                graphics.Dispose();
            }
        }

        /// <summary>
        /// The visible part of the pages in page space: the lower-left corner of the client area with
        /// its page, the upper-right corner with its page, and the size of the lower-left page.
        /// </summary>
        private FoxitDrawEventArgs VisiblePageArea(Rectangle client)
        {
            int lowerLeftPageIndex = -1;
            int upperRightPageIndex = -1;
            float left = 0f, bottom = 0f, right = 0f, top = 0f;
            // The corners are taken from the client rectangle's edges. Each corner gets its own
            // page index, so the two can differ when several pages are in view.
            this.ConvertClientCoordToPageCoord(client.Left, client.Bottom, ref lowerLeftPageIndex, ref left, ref bottom);
            this.ConvertClientCoordToPageCoord(client.Right, client.Top, ref upperRightPageIndex, ref right, ref top);
            FoxitDrawEventArgs args = new FoxitDrawEventArgs(lowerLeftPageIndex, upperRightPageIndex) { Left = left, Bottom = bottom, Right = right, Top = top };
            // The page size is filled in only when the lower-left corner lies on a page; otherwise
            // ActualPageWidth and ActualPageHeight are not set.
            if (lowerLeftPageIndex >= 0)
            {
                args.ActualPageWidth = (int)this.GetPageWidth(lowerLeftPageIndex);
                args.ActualPageHeight = (int)this.GetPageHeight(lowerLeftPageIndex);
            }
            return args;
        }

        /// <summary>
        /// A point of the hooked window in this control's client coordinates.
        /// </summary>
        private Point HookedToClient(Point point)
        {
            Point[] points = { point };
            // Mouse messages give points relative to the hooked child window. Mapping them to this
            // control keeps every event point in the control's client space.
            MapWindowPoints(this.mHookedWnd, this.Handle, points, 1);
            return points[0];
        }

        [DllImport("user32.dll")]
        private static extern int MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo, [In, Out] Point[] lpPoints, int cPoints);

        private FoxitMouseEventArgs MouseArgs(Point client, MouseButtons button, int clicks)
        {
            int pageIndex = -1;
            float pageX = 0f, pageY = 0f;
            // The client point and the converted page point travel together, so a handler can use
            // either.
            this.ConvertClientCoordToPageCoord(client.X, client.Y, ref pageIndex, ref pageX, ref pageY);
            return new FoxitMouseEventArgs(client, new PointF(pageX, pageY), pageIndex, button, clicks);
        }

        /// <summary>
        /// Hands each mouse, key, scroll, touch and gesture message of the page window to its Wm*
        /// method first; a message that a handler marked handled does not reach the control.
        /// </summary>
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private IntPtr OwnerWndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            // When a handler throws, pass is not reassigned and stays true, so the message still
            // reaches the control.
            bool pass = true;
            try
            {
                switch (msg)
                {
                    case NativeMethods.WM_MOUSEMOVE:
                        // A move reports the buttons held at that moment, with a click count of 0.
                        pass = this.WmMouseMove(lParam, Control.MouseButtons, 0);
                        break;
                    case NativeMethods.WM_LBUTTONDOWN:
                    case NativeMethods.WM_LBUTTONDBLCLK:
                        // A double-click is reported as a mouse down with a click count of 2, and
                        // a single press as 1.
                        pass = this.WmMouseDown(lParam, MouseButtons.Left, msg == NativeMethods.WM_LBUTTONDOWN ? 1 : 2);
                        break;
                    case NativeMethods.WM_RBUTTONDOWN:
                    case NativeMethods.WM_RBUTTONDBLCLK:
                        pass = this.WmMouseDown(lParam, MouseButtons.Right, msg == NativeMethods.WM_RBUTTONDOWN ? 1 : 2);
                        break;
                    case NativeMethods.WM_LBUTTONUP:
                        // Button-up messages always report a click count of 1. Middle-button
                        // messages are not intercepted and go straight on.
                        pass = this.WmMouseUp(lParam, MouseButtons.Left, 1);
                        break;
                    case NativeMethods.WM_RBUTTONUP:
                        pass = this.WmMouseUp(lParam, MouseButtons.Right, 1);
                        break;
                    case NativeMethods.WM_MOUSEWHEEL:
                        pass = this.WmMouseWheel(lParam);
                        break;
                    case NativeMethods.WM_KEYDOWN:
                        pass = this.WmKeyDown(wParam, lParam);
                        break;
                    case NativeMethods.WM_KEYUP:
                        pass = this.WmKeyUp(wParam, lParam);
                        break;
                    case NativeMethods.WM_HSCROLL:
                    case NativeMethods.WM_VSCROLL:
                        pass = this.WmScroll();
                        break;
                    case NativeMethods.WM_TOUCH:
                        pass = this.DecodeTouch(wParam, lParam);
                        break;
                    case NativeMethods.WM_GESTURENOTIFY:
                        // The notification is always passed on after the gesture configuration is
                        // set.
                        this.DecodeGestureNotify(wParam, lParam);
                        break;
                    case NativeMethods.WM_GESTURE:
                        pass = this.DecodeGesture(wParam, lParam);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            // A handled message returns zero and never reaches the old procedure. Every other
            // message, including those with no case above, is forwarded to it.
            return pass ? NativeMethods.CallWindowProc(this.mOldWndProc, hWnd, msg, wParam, lParam) : IntPtr.Zero;
        }

        private bool WmMouseMove(IntPtr lParam, MouseButtons button, int clicks)
        {
            if (OnReaderMouseMove == null)
            {
                return true;
            }
            FoxitMouseEventArgs args = this.MouseArgs(this.HookedToClient(NativeMethods.PointOf(lParam)), button, clicks);
            OnReaderMouseMove(this, args);
            // With no subscriber the message passes untouched; otherwise it passes only if the
            // handler left IsHandled false.
            return !args.IsHandled;
        }

        /// <summary>
        /// The wheel message carries its point in screen coordinates.
        /// </summary>
        private bool WmMouseWheel(IntPtr lParam)
        {
            if (OnReaderMouseWheel == null)
            {
                return true;
            }
            // PointToClient maps from screen coordinates, unlike the other mouse messages, which
            // go through HookedToClient. The wheel is reported as the middle button with 0 clicks.
            FoxitMouseEventArgs args = this.MouseArgs(this.PointToClient(NativeMethods.PointOf(lParam)), MouseButtons.Middle, 0);
            OnReaderMouseWheel(this, args);
            return !args.IsHandled;
        }

        private bool WmMouseDown(IntPtr lParam, MouseButtons button, int clicks)
        {
            if (OnReaderMouseDown == null)
            {
                return true;
            }
            FoxitMouseEventArgs args = this.MouseArgs(this.HookedToClient(NativeMethods.PointOf(lParam)), button, clicks);
            OnReaderMouseDown(this, args);
            return !args.IsHandled;
        }

        private bool WmMouseUp(IntPtr lParam, MouseButtons button, int clicks)
        {
            if (OnReaderMouseUp == null)
            {
                return true;
            }
            FoxitMouseEventArgs args = this.MouseArgs(this.HookedToClient(NativeMethods.PointOf(lParam)), button, clicks);
            OnReaderMouseUp(this, args);
            return !args.IsHandled;
        }

        private bool WmKeyUp(IntPtr wParam, IntPtr lParam)
        {
            if (OnReaderKeyUp == null)
            {
                return true;
            }
            // wParam holds the virtual-key code. OR-ing in the current modifiers turns, for
            // example, S pressed with Ctrl into Keys.S | Keys.Control.
            FoxitKeyboardEventArgs args = new FoxitKeyboardEventArgs((Keys)wParam.ToInt32() | Control.ModifierKeys);
            OnReaderKeyUp(this, args);
            return !args.IsHandled;
        }

        private bool WmKeyDown(IntPtr wParam, IntPtr lParam)
        {
            if (OnReaderKeyDown == null)
            {
                return true;
            }
            FoxitKeyboardEventArgs args = new FoxitKeyboardEventArgs((Keys)wParam.ToInt32() | Control.ModifierKeys);
            OnReaderKeyDown(this, args);
            return !args.IsHandled;
        }

        private bool WmScroll()
        {
            try
            {
                // Scrolling only refreshes VisiblePageIndex when it has changed; scroll messages
                // are always passed on to the control.
                if (this.VisiblePageIndex != this.GetVisiblePageIndex())
                {
                    this.VisiblePageIndex = this.GetVisiblePageIndex();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            return true;
        }

        /// <summary>
        /// Raises touch down, move and up for each contact of a WM_TOUCH message (points in client
        /// pixels, with the page under them and its size). While two contacts move, a zoom is raised
        /// at their middle, in or out as their distance grows or shrinks.
        /// </summary>
        private bool DecodeTouch(IntPtr wParam, IntPtr lParam)
        {
            // The low word of wParam is the number of contacts in the message, so the array gets
            // one entry for each contact.
            int count = wParam.ToInt32() & 0xFFFF;
            NativeMethods.TOUCHINPUT[] inputs = new NativeMethods.TOUCHINPUT[count];
            // If the touch data cannot be read, the message is passed on untouched and no events
            // are raised.
            if (!NativeMethods.GetTouchInputInfo(lParam, count, inputs, Marshal.SizeOf(typeof(NativeMethods.TOUCHINPUT))))
            {
                return true;
            }
            bool pass = true;
            try
            {
                foreach (NativeMethods.TOUCHINPUT input in inputs)
                {
                    // Touch coordinates come in hundredths of a screen pixel. For example, x =
                    // 123456 gives 1234 before mapping to client space.
                    Point client = this.PointToClient(new Point(input.x / 100, input.y / 100));
                    // The zoom check runs before the contact's stored point is updated, so
                    // TouchZoom sees the previous position. It needs exactly two tracked contacts,
                    // one of them this one.
                    if ((input.dwFlags & NativeMethods.TOUCHEVENTF_MOVE) != 0 && this.mTouchPoints.Count == 2 && this.mTouchPoints.ContainsKey(input.dwID))
                    {
                        pass &= this.TouchZoom(input.dwID, client);
                    }
                    int pageIndex = -1;
                    float pageX = 0f, pageY = 0f;
                    this.ConvertClientCoordToPageCoord(client.X, client.Y, ref pageIndex, ref pageX, ref pageY);
                    FoxitTouchEventArgs args = new FoxitTouchEventArgs(client, new PointF(pageX, pageY), pageIndex,
                        pageIndex >= 0 ? this.GetPageWidth(pageIndex) : 0f, pageIndex >= 0 ? this.GetPageHeight(pageIndex) : 0f);
                    // A down contact is added to mTouchPoints, an up contact is removed, and
                    // anything else counts as a move that updates the stored point.
                    if ((input.dwFlags & NativeMethods.TOUCHEVENTF_DOWN) != 0)
                    {
                        this.mTouchPoints[input.dwID] = client;
                        OnReaderTouchDown?.Invoke(this, args);
                    }
                    else if ((input.dwFlags & NativeMethods.TOUCHEVENTF_UP) != 0)
                    {
                        this.mTouchPoints.Remove(input.dwID);
                        OnReaderTouchUp?.Invoke(this, args);
                    }
                    else
                    {
                        this.mTouchPoints[input.dwID] = client;
                        OnReaderTouchMove?.Invoke(this, args);
                    }
                    // The message is blocked if any contact's handler, or a zoom handler, marked
                    // it handled.
                    pass &= !args.IsHandled;
                }
            }
            finally
            {
                // The touch input handle is closed whether or not an event handler throws.
                NativeMethods.CloseTouchInputHandle(lParam);
            }
            return pass;
        }

        private bool TouchZoom(int movedId, Point moved)
        {
            Point oP1 = Point.Empty, oP2 = Point.Empty;
            int n = 0;
            // The two tracked contacts are taken in dictionary order as the old pair.
            foreach (System.Collections.Generic.KeyValuePair<int, Point> item in this.mTouchPoints)
            {
                if (n++ == 0) oP1 = item.Value; else oP2 = item.Value;
            }
            Point nP1 = oP1, nP2 = oP2;
            // The moved contact is matched by its stored point. If both contacts sit on the same
            // point, the second one is taken as the moved one.
            if (this.mTouchPoints[movedId] == oP1) nP1 = moved; else nP2 = moved;
            int enlarge = this.isEnlarge(oP1, oP2, nP1, nP2);
            if (enlarge == 0 || OnReaderTouchZoom == null)
            {
                return true;
            }
            // Example: contacts at (0, 0) and (100, 0), with the second moving to (150, 0). The
            // distance grows from 100 to 150, so a zoom in is raised at (75, 0).
            FoxitZoomEventArgs args = new FoxitZoomEventArgs(enlarge > 0, new Point((nP1.X + nP2.X) / 2, (nP1.Y + nP2.Y) / 2));
            OnReaderTouchZoom(this, args);
            return !args.IsHandled;
        }

        /// <summary>
        /// 1 when the new pair of points lies further apart than the old pair, -1 when closer, 0 when
        /// the distance is the same.
        /// </summary>
        private int isEnlarge(Point oP1, Point oP2, Point nP1, Point nP2)
        {
            double oldDistance = Math.Sqrt(Math.Pow(oP1.X - oP2.X, 2) + Math.Pow(oP1.Y - oP2.Y, 2));
            double newDistance = Math.Sqrt(Math.Pow(nP1.X - nP2.X, 2) + Math.Pow(nP1.Y - nP2.Y, 2));
            // Any change in distance, however small, counts: 100 against 100.5 gives 1.
            return newDistance > oldDistance ? 1 : (newDistance < oldDistance ? -1 : 0);
        }

        /// <summary>
        /// Asks for every gesture on the page window, so a pinch arrives as a zoom gesture.
        /// </summary>
        private void DecodeGestureNotify(IntPtr wParam, IntPtr lParam)
        {
            // A dwID of 0 with GC_ALLGESTURES asks for every gesture type, and none are blocked.
            NativeMethods.GESTURECONFIG[] config = { new NativeMethods.GESTURECONFIG { dwID = 0, dwWant = NativeMethods.GC_ALLGESTURES, dwBlock = 0 } };
            NativeMethods.SetGestureConfig(this.mHookedWnd, 0, 1, config, Marshal.SizeOf(typeof(NativeMethods.GESTURECONFIG)));
        }

        /// <summary>
        /// A zoom gesture carries its middle point and the distance between the fingers: the distance
        /// is compared with the one before it, as the two-finger touch is.
        /// </summary>
        private bool DecodeGesture(IntPtr wParam, IntPtr lParam)
        {
            NativeMethods.GESTUREINFO info = new NativeMethods.GESTUREINFO { cbSize = Marshal.SizeOf(typeof(NativeMethods.GESTUREINFO)) };
            if (!NativeMethods.GetGestureInfo(lParam, ref info))
            {
                return true;
            }
            Point center = this.PointToClient(new Point(info.ptsLocationX, info.ptsLocationY));
            // For a zoom gesture the low 32 bits of ullArguments hold the distance between the
            // fingers.
            int distance = (int)(info.ullArguments & 0xFFFFFFFF);
            bool pass = true;
            // The first message of a zoom (GID_BEGIN) has no earlier distance to compare, so it
            // only records the center and distance below. Gestures that are not zooms are recorded
            // in the same way.
            if (info.dwID == NativeMethods.GID_ZOOM && (info.dwFlags & NativeMethods.GID_BEGIN) == 0)
            {
                Point last = this.mGesturePoint;
                // Each distance is rebuilt as two points placed half the distance to each side of
                // the center. Because the halves use integer division, distances of 200 and 201
                // both give points 200 apart, and no zoom is raised.
                int enlarge = this.isEnlarge(new Point(last.X - this.mGestureDistance / 2, last.Y), new Point(last.X + this.mGestureDistance / 2, last.Y),
                    new Point(center.X - distance / 2, center.Y), new Point(center.X + distance / 2, center.Y));
                if (enlarge != 0 && OnReaderTouchZoom != null)
                {
                    FoxitZoomEventArgs args = new FoxitZoomEventArgs(enlarge > 0, center);
                    OnReaderTouchZoom(this, args);
                    pass = !args.IsHandled;
                }
            }
            // Every gesture message, of any kind, updates the stored pair, so the next zoom
            // compares with the latest one.
            this.mGesturePoint = center;
            this.mGestureDistance = distance;
            // Only a handled gesture closes its info handle here; a message that is passed on
            // keeps the handle for the procedures after this one.
            if (!pass)
            {
                NativeMethods.CloseGestureInfoHandle(lParam);
            }
            return pass;
        }
    }
};
