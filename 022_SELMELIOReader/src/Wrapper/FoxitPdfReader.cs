using AxIxlaNia;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows.Forms;
using System.Windows.Threading;

namespace SELMELIO.Reader.Wrapper
{
    internal class FoxitPdfReader : AxFoxitPDFSDK
    {
        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseMove;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseWheel;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseDown;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseUp;

        public event SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> OnReaderKeyDown;

        public event SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> OnReaderKeyUp;

        public event SELMELIO.Utilities.EventHandler<FoxitDrawEventArgs> OnReaderDraw;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchDown;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchUp;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchMove;

        public event SELMELIO.Utilities.EventHandler<FoxitZoomEventArgs> OnReaderTouchZoom;

        /// <summary>
        /// This always reports true and ignores assignments.
        /// </summary>
        public bool EnableQuickPaging
        {
            get { return true; }
            set { }
        }

        public FoxitPdfReader()
        {
            this.OnOpenDocument += this.FoxitPdfReader_OnOpenDocument;
            this.OnCloseDocument += this.FoxitPdfReader_OnCloseDocument;
            this.AfterDraw += this.FoxitPdfReader_AfterDraw;
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooking runs only on an explicit dispose, before the base ActiveX host is torn
            // down.
            if (disposing)
            {
                this.UnHookPdfWndProc();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This returns the control handle, marshalled to the UI thread if needed; no capture is
        /// set and ReleaseCapture always reports success.
        /// </summary>
        public IntPtr SetCapture()
        {
            return this.InvokeRequired ? (IntPtr)base.Invoke(new Func<IntPtr>(() => base.Handle), new object[0]) : base.Handle;
        }

        public bool ReleaseCapture()
        {
            return true;
        }

        public IntPtr GetReaderWnd()
        {
            return this.InvokeRequired ? (IntPtr)base.Invoke(new Func<IntPtr>(() => base.Handle), new object[0]) : base.Handle;
        }

        public Rectangle GetReaderRect()
        {
            if (this.InvokeRequired)
            {
                return (Rectangle)base.Invoke(new Func<Rectangle>(() => base.ClientRectangle), new object[0]);
            }
            return base.ClientRectangle;
        }

        public PointF GetPageMousePoint(ref int pageIndex)
        {
            pageIndex = -1;
            // The conversion runs only when called from a thread other than the control's thread;
            // a call on the UI thread returns (0, 0) and leaves pageIndex at -1.
            if (!this.InvokeRequired)
            {
                return new PointF(0f, 0f);
            }
            // Local copies are needed because ref parameters cannot be captured by the lambda;
            // they are written back after Invoke returns.
            int index = -1;
            PointF pagePoint = (PointF)base.Invoke(new Func<PointF>(() =>
            {
                PointF result = new PointF(0f, 0f);
                Point mousePosition = Control.MousePosition;
                // Negative screen coordinates, DocumentType 3, or a null observer short-circuit to
                // (0, 0) with no page lookup, so the index stays -1.
                if (mousePosition.X < 0 || mousePosition.Y < 0 || this.DocumentType == 3 || this.observer == null)
                {
                    return result;
                }
                try
                {
                    // Device X is shifted by the horizontal scroll position and device Y by the
                    // negated vertical one before the page hit test.
                    index = this.PXYtoFPDFPage(this.FPDFPageTofxPointX(mousePosition.X) + this.HCurPos, this.FPDFPageTofxPointY(mousePosition.Y) - this.VCurPos);
                    if (index >= 0 && index < this.PageCount)
                    {
                        // result is still (0, 0) at this point, so the converted value is the size
                        // conversion of zero, not of the mouse position.
                        result = new PointF(this.FPDFPageTofxSizeX(result.X), this.FPDFPageTofxSizeY(result.Y));
                        Trace.TraceInfo("右键坐标像素点:" + index);
                        return result;
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    Trace.TraceInfo("圆角度:" + ex.Message);
                    Trace.TraceError(ex);
                    return result;
                }
            }), new object[0]);
            pageIndex = index;
            return pagePoint;
        }

        public PointF ScreenPointConvertPagePoint(Point screenPos, ref int pageIndex, ref float pageWidth, ref float pageHeight)
        {
            // As with the other converters, only a cross-thread call does any work; on the UI
            // thread every ref parameter is left unchanged and (0, 0) is returned.
            if (this.InvokeRequired)
            {
                int index = pageIndex;
                float width = pageWidth;
                float height = pageHeight;
                PointF pagePoint = (PointF)base.Invoke(new Func<Point, PointF>((Point position) =>
                {
                    PointF result = new PointF(0f, 0f);
                    height = 0f;
                    width = 0f;
                    // Width and height always come from page 0, whatever page index the hit test
                    // finds.
                    width = this.GetPageWidth(0);
                    height = this.GetPageHeight(0);
                    result.X = (float)(position.X - this.Margin.Left);
                    result.Y = (float)(position.Y - this.Margin.Top);
                    // The scroll offset is added to the margin-relative point only in layout 0
                    // with a non-zero rotation.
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
                            // Every successful conversion also refreshes VisiblePageIndex as a
                            // side effect.
                            this.VisiblePageIndex = this.GetVisiblePageIndex();
                            // Unlike the other overloads, there is no upper bound check against
                            // PageCount here.
                            if (index >= 0)
                            {
                                result = new PointF(this.FPDFPageTofxSizeX(result.X), this.FPDFPageTofxSizeY(result.Y));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex);
                    }
                    return result;
                }), new object[] { screenPos });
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
            if (this.InvokeRequired)
            {
                int index = -1;
                PointF pagePoint = (PointF)base.Invoke(new Func<Point, PointF>((Point position) =>
                {
                    PointF result = new PointF(0f, 0f);
                    Point mousePosition = position;
                    if (mousePosition.X < 0 || mousePosition.Y < 0 || this.DocumentType == 3 || this.observer == null)
                    {
                        return result;
                    }
                    // The client point is offset by its screen location before the hit test, so
                    // the same device coordinates are used as for Control.MousePosition in the
                    // parameterless overload.
                    Point point = this.PointToScreenLocation(position);
                    mousePosition.X += point.X;
                    mousePosition.Y += point.Y;
                    try
                    {
                        index = this.PXYtoFPDFPage(this.FPDFPageTofxPointX(mousePosition.X) + this.HCurPos, this.FPDFPageTofxPointY(mousePosition.Y) - this.VCurPos);
                        if (index >= 0 && index < this.PageCount)
                        {
                            int num = 0;
                            // The device-to-page conversion always uses page 0 (num), even when
                            // the hit test lands on a different index.
                            Point p = this.Page(num).ConvDeviceToPage(this.FPDFPageTofxPointX(mousePosition.X) + this.HCurPos, this.FPDFPageTofxPointY(mousePosition.Y) - this.VCurPos);
                            result.X = (float)p.X;
                            result.Y = (float)p.Y;
                            Trace.TraceInfo("计算坐标像素点:" + index + "_" + result.X + "_" + result.Y);
                            return result;
                        }
                        return result;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex);
                        return result;
                    }
                }), new object[] { mousePos });
                pageIndex = index;
                return pagePoint;
            }
            return new PointF(0f, 0f);
        }

        public void PerfReaderDraw()
        {
        }

        /// <summary>
        /// The result is the unchanged client point; the value from PointToScreenLocation is
        /// discarded.
        /// </summary>
        public Point PointToScreenEx(Point pClient)
        {
            int x = pClient.X;
            int y = pClient.Y;
            this.PointToScreenLocation(pClient);
            return new Point(x, y);
        }

        private void FoxitPdfReader_OnCloseDocument(object sender, _DFoxitPDFSDKEvents_OnCloseDocumentEvent e)
        {
            // Both open and close reset the current output device to "Window".
            this.SetCurrentDevice("Window");
        }

        private void FoxitPdfReader_OnOpenDocument(object sender, _DFoxitPDFSDKEvents_OnOpenDocumentEvent e)
        {
            this.SetCurrentDevice("Window");
        }

        private void HookPdfWndProc()
        {
        }

        private void UnHookPdfWndProc()
        {
        }

        private void FoxitPdfReader_AfterDraw(object sender, _DFoxitPDFSDKEvents_AfterDrawEvent e)
        {
            try
            {
                this.InnerReaderDraw();
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, and the exception is swallowed so a failing
                // handler does not break the SDK draw callback.
                Trace.TraceError(ex.StackTrace);
            }
        }

        private void InnerReaderDraw()
        {
            Rectangle rectangle = this.ClientRectangle;
            Rectangle rect = rectangle;
            // The DC comes from the control via GetDC and is wrapped by Graphics.FromHdc; the
            // finally block disposes only the Graphics, so handlers must not keep the Graphics
            // past the event.
            Graphics graphics = Graphics.FromHdc((IntPtr)this.GetDC());
            try
            {
                Rectangle r = this.m_ApplicationView.Bounds();
                Size size = this.m_ApplicationView.MinDocSize();
                // Centres the view when the minimum document size is larger than the view bounds:
                // with MinDocSize width 800 and bounds width 600 the offset is (800 - 600) / 2 =
                // 100. When the bounds are wider, Math.Max makes the offset 0.
                rectangle.X = Math.Max(0, rectangle.X) + Convert.ToInt32((double)(Math.Max(size.Width, r.Width) - r.Width) / 2.0);
                rectangle.Y = Math.Max(0, rectangle.Y) + Convert.ToInt32((double)(Math.Max(size.Height, r.Height) - r.Height) / 2.0);
                // The origin handed to handlers is the negated centring offset plus the left
                // margin, so with offset 100 and margin 10 the drawing rectangle starts at X =
                // -90.
                rect.X = 0 - rectangle.X + this.Margin.Left;
                rect.Y = 0 - rectangle.Y + this.Margin.Top;
                if (OnReaderDraw != null)
                {
                    OnReaderDraw(this, new FoxitDrawEventArgs(graphics, rect));
                }
            }
            finally
            {
                graphics.Dispose();
            }
        }

        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private IntPtr OwnerWndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            return (IntPtr)0;
        }

        private bool WmMouseMove(IntPtr lParam, MouseButtons button, int clicks)
        {
            return true;
        }

        private bool WmMouseWheel(IntPtr lParam)
        {
            return true;
        }

        private bool WmMouseDown(IntPtr lParam, MouseButtons button, int clicks)
        {
            return true;
        }

        private bool WmMouseUp(IntPtr lParam, MouseButtons button, int clicks)
        {
            return true;
        }

        private bool WmKeyUp(IntPtr wParam, IntPtr lParam)
        {
            return true;
        }

        private bool WmKeyDown(IntPtr wParam, IntPtr lParam)
        {
            return true;
        }

        private bool WmScroll()
        {
            try
            {
                // GetVisiblePageIndex is queried again on assignment, so a page change between the
                // two calls is stored as the newer value.
                if (this.VisiblePageIndex != this.GetVisiblePageIndex())
                {
                    this.VisiblePageIndex = this.GetVisiblePageIndex();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex);
            }
            return true;
        }

        private bool DecodeTouch(IntPtr wParam, IntPtr lParam)
        {
            return true;
        }

        private int isEnlarge(Point oP1, Point oP2, Point nP1, Point nP2)
        {
            return 0;
        }

        private void DecodeGestureNotify(IntPtr wParam, IntPtr lParam)
        {
        }

        private bool DecodeGesture(IntPtr wParam, IntPtr lParam)
        {
            return true;
        }
    }
};
