using System;
using System.Windows;

namespace SELMELIO.WmTouchDevice.Native
{
    /// <summary>
    /// Possible values for the DwFlags member of the TOUCHINPUT structure.
    /// </summary>
    [Flags]
    enum TOUCHEVENTF : int
    {
        /// <summary>
        /// These values are single bits meant to be combined with OR, so a touch that is both down
        /// and primary arrives as 0x0012; test them with HasFlag or a mask, not equality.
        /// </summary>
        TOUCHEVENTF_MOVE = 0x0001,
        TOUCHEVENTF_DOWN = 0x0002,
        TOUCHEVENTF_UP = 0x0004,
        /// <summary>
        /// Move, down and up each have their own bit, so more than one may be set in a single
        /// TOUCHINPUT.
        /// </summary>
        TOUCHEVENTF_INRANGE = 0x0008,
        TOUCHEVENTF_PRIMARY = 0x0010,
        TOUCHEVENTF_NOCOALESCE = 0x0020,
        /// <summary>
        /// No member is defined for bit 0x0040, so that bit matches none of these names.
        /// </summary>
        TOUCHEVENTF_PALM = 0x0080
    }

    /// <summary>
    /// Contains information about a touch event.  Used by the GetTouchInputInfo function.
    /// </summary>
    struct TOUCHINPUT
    {
        /// <summary>
        /// The x-coordinate of the touch point, in hundredths of a pixel.
        /// </summary>
        public int x;
        /// <summary>
        /// The y-coordinate of the touch point, in hundredths of a pixel.
        /// </summary>
        public int y;
        /// <summary>
        /// The device handle.
        /// </summary>
        public IntPtr hSource;
        /// <summary>
        /// The touch contact identifier.
        /// </summary>
        public int dwID;
        /// <summary>
        /// A mask containing a combination of any of the following flags: TOUCHEVENTF_MOVE,
        /// TOUCHEVENTF_DOWN, TOUCHEVENTF_UP, TOUCHEVENTF_INRANGE, TOUCHEVENTF_PRIMARY,
        /// TOUCHEVENTF_NOCOALESCE, or TOUCHEVENTF_PALM.
        /// </summary>
        public TOUCHEVENTF dwFlags;
        /// <summary>
        /// A mask identifying which optional values are in use.  Set to zero.
        /// </summary>
        public int dwMask;
        /// <summary>
        /// The event timestamp in milliseconds.
        /// </summary>
        public int dwTime;
        /// <summary>
        /// Additional information defined by the application.  Set to zero.
        /// </summary>
        public IntPtr dwExtraInfo;
        /// <summary>
        /// The width of the contact area, in size in hundredths of a pixel.
        /// </summary>
        public int cxContact;
        /// <summary>
        /// The height of the contact area, in size in hundredths of a pixel.
        /// </summary>
        public int cyContact;
    }

}
