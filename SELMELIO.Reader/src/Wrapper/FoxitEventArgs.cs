/*
 * Defines event-argument classes for mouse, keyboard, draw, touch and zoom notifications. The
 * mouse, keyboard and touch classes set their data once in the constructor through private
 * setters. Their only public setter is IsHandled, which lets a handler mark the event as dealt
 * with. The draw and zoom classes expose public setters, so their values can change after
 * construction. In the draw class, the two page-size properties can only be set from inside the
 * assembly.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SELMELIO.Reader.Wrapper
{
    /// <summary>
    /// Carries one pointer event in two coordinate systems: an integer Point in screen pixels and a
    /// floating PointF on a page, along with the page index, the button and the click count.
    /// </summary>
    public class FoxitMouseEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to 1 when the constructor argument is omitted, so a caller that passes no count
        /// still produces a single click rather than zero.
        /// </summary>
        private int clicks;
        private MouseButtons button;
        private int pageIndex;
        /// <summary>
        /// Uses PointF because page coordinates can be fractional, while ScreenPos stays an integer
        /// Point.
        /// </summary>
        private PointF pagePos;
        private Point screenPos;
        /// <summary>
        /// Starts false because the constructor never assigns it; it becomes true only if a handler
        /// sets it.
        /// </summary>
        private bool isHandled;

        public int Clicks
        {
            // NoInlining tells the JIT to keep this accessor as a separate call instead of
            // inlining it; every accessor and constructor in this file has the same attribute.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.clicks;
            }
            // The setter is private, so after construction the value can only come from the
            // constructor argument.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.clicks = value;
            }
        }

        public MouseButtons Button
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.button;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.button = value;
            }
        }

        public int PageIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pageIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.pageIndex = value;
            }
        }

        public PointF PagePos
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pagePos;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.pagePos = value;
            }
        }

        public Point ScreenPos
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.screenPos;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.screenPos = value;
            }
        }

        public bool IsHandled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isHandled;
            }
            // Public unlike the other setters in this class, so a handler can flag the event as
            // consumed.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isHandled = value;
            }
        }

        /// <summary>
        /// Optional parameters fill in the values a caller leaves out. For example, new
        /// FoxitMouseEventArgs(pt, pagePt) gives PageIndex -1, Button None and Clicks 1. The
        /// assignments are independent of each other, so their order does not matter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FoxitMouseEventArgs(Point screenPos, PointF pagePos, int pageIndex = -1, MouseButtons button = MouseButtons.None, int clickCnt = 1)
        {
            this.ScreenPos = screenPos;
            this.PagePos = pagePos;
            this.PageIndex = pageIndex;
            this.Button = button;
            this.Clicks = clickCnt;
        }
    }

    /// <summary>
    /// Carries a single key event whose IsHandled flag a handler can set.
    /// </summary>
    public class FoxitKeyboardEventArgs : EventArgs
    {
        private bool isHandled;
        /// <summary>
        /// A Keys value can combine a key code with modifier flags. For example, Keys.Control |
        /// Keys.S arrives here as one value, so a handler has to mask out the modifiers before
        /// comparing key codes.
        /// </summary>
        private Keys keyData;

        public bool IsHandled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isHandled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isHandled = value;
            }
        }

        public Keys KeyData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.keyData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.keyData = value;
            }
        }

        /// <summary>
        /// The only constructor, so KeyData cannot be changed after the object is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FoxitKeyboardEventArgs(Keys keys)
        {
            this.KeyData = keys;
        }
    }

    /// <summary>
    /// Describes a rectangular region that can span pages. Left and Bottom belong with
    /// LowerLeftPageIndex, and Right and Top belong with UpperRightPageIndex, so the two corners
    /// can sit on different pages.
    /// </summary>
    public class FoxitDrawEventArgs : EventArgs
    {
        private int lowerLeftPageIndex;
        /// <summary>
        /// All four edge coordinates are floats with public setters, and neither constructor
        /// assigns them, so they stay 0 until code sets them.
        /// </summary>
        private float left;
        private float bottom;
        private int upperRightPageIndex;
        private float right;
        private float top;
        /// <summary>
        /// The page-size fields are ints, unlike the float edge coordinates, and neither
        /// constructor assigns them.
        /// </summary>
        private int actualPageHeight;
        private int actualPageWidth;

        /// <summary>
        /// Unlike the other event-argument classes here, every property in this class has a setter
        /// that outside code can use at least within the assembly.
        /// </summary>
        public int LowerLeftPageIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.lowerLeftPageIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.lowerLeftPageIndex = value; }
        }
        public float Left
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.left; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.left = value; }
        }
        public float Bottom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.bottom; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.bottom = value; }
        }
        public int UpperRightPageIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.upperRightPageIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.upperRightPageIndex = value; }
        }
        public float Right
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.right; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.right = value; }
        }
        public float Top
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.top; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.top = value; }
        }

        public int ActualPageHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.actualPageHeight;
            }
            // An internal setter restricts assignment to code in the same assembly, while any
            // caller can read the value.
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.actualPageHeight = value;
            }
        }

        public int ActualPageWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.actualPageWidth;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.actualPageWidth = value;
            }
        }

        /// <summary>
        /// Sets only the two page indices. The edges and the actual page size keep their default of
        /// 0 until they are assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FoxitDrawEventArgs(int lowerLeftPageIndex, int upperRightPageIndex)
        {
            this.LowerLeftPageIndex = lowerLeftPageIndex;
            this.UpperRightPageIndex = upperRightPageIndex;
        }

        /// <summary>
        /// Leaves every field at its default. Both page indices are 0, which cannot be told apart
        /// from a range that really starts and ends on page 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FoxitDrawEventArgs() { }
    }

    /// <summary>
    /// Carries a touch point the way the mouse class carries a pointer event, but it has page width
    /// and height where the mouse class has a button and a click count.
    /// </summary>
    public class FoxitTouchEventArgs : EventArgs
    {
        private int pageIndex;
        private PointF pagePos;
        private Point screenPos;
        /// <summary>
        /// Defaults to 0f when omitted. If a handler divides a page coordinate by this value, it
        /// has to guard against the zero default.
        /// </summary>
        private float pageWidth;
        private float pageHeight;
        private bool isHandled;

        /// <summary>
        /// Defaults to -1 when the constructor argument is omitted, the same default the mouse
        /// class uses.
        /// </summary>
        public int PageIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pageIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.pageIndex = value;
            }
        }

        public PointF PagePos
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pagePos;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.pagePos = value;
            }
        }

        public Point ScreenPos
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.screenPos;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.screenPos = value;
            }
        }

        public float PageWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pageWidth;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.pageWidth = value;
            }
        }

        public float PageHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pageHeight;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.pageHeight = value;
            }
        }

        public bool IsHandled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isHandled;
            }
            // IsHandled is the one public setter here; every other property is fixed at
            // construction.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isHandled = value;
            }
        }

        /// <summary>
        /// With only the two points supplied, the result has PageIndex -1, PageWidth 0 and
        /// PageHeight 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FoxitTouchEventArgs(Point screenPos, PointF pagePos, int pageIndex = -1, float pageWidth = 0f, float pageHeight = 0f)
        {
            this.ScreenPos = screenPos;
            this.PagePos = pagePos;
            this.PageIndex = pageIndex;
            this.PageWidth = pageWidth;
            this.PageHeight = pageHeight;
        }
    }

    /// <summary>
    /// Carries a boolean zoom flag and a center point. All three properties have public setters, so
    /// a handler can change them as well as set IsHandled.
    /// </summary>
    public class FoxitZoomEventArgs : EventArgs
    {
        private bool isHandled;
        private bool zoom;
        /// <summary>
        /// A Point, so the center uses integer coordinates, unlike the PointF page positions in the
        /// mouse and touch classes.
        /// </summary>
        private Point zoomCenter;

        public bool IsHandled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isHandled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isHandled = value;
            }
        }

        public bool Zoom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.zoom;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.zoom = value;
            }
        }

        public Point ZoomCenter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.zoomCenter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.zoomCenter = value;
            }
        }

        /// <summary>
        /// Both values are required; there are no optional defaults as in the mouse and touch
        /// constructors. IsHandled starts false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FoxitZoomEventArgs(bool zoom, Point pCenter)
        {
            this.Zoom = zoom;
            this.ZoomCenter = pCenter;
        }
    }
}
