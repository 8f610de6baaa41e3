using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the button and position of one mouse-down event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnMouseDownEvent
    {
        public short button;
        public int x;
        public int y;

        /// <summary>
        /// Copies the button and coordinates as given, without conversion.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnMouseDownEvent(short button, int x, int y)
        {
            this.button = button;
            this.x = x;
            this.y = y;
        }
    }
}
