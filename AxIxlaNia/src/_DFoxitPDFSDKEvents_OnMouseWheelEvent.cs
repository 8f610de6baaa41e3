using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the key state, wheel delta and position of one wheel event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnMouseWheelEvent
    {
        public short keys;
        public short delta;
        public int x;
        public int y;

        /// <summary>
        /// delta is a signed short, so the sign of each value is kept as passed.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnMouseWheelEvent(short keys, short delta, int x, int y)
        {
            this.keys = keys;
            this.delta = delta;
            this.x = x;
            this.y = y;
        }
    }
}
