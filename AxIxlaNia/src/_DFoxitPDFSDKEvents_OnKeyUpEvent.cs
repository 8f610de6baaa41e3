using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the key code and modifier flags of one key-up event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnKeyUpEvent
    {
        public short keyCode;
        public bool shift;
        public bool ctrl;
        public bool alt;

        /// <summary>
        /// Copies the arguments as given; the modifier flags are independent of each other.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnKeyUpEvent(short keyCode, bool shift, bool ctrl, bool alt)
        {
            this.keyCode = keyCode;
            this.shift = shift;
            this.ctrl = ctrl;
            this.alt = alt;
        }
    }
}
