using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the arguments of one horizontal scroll event as public fields.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnHScrollEvent
    {
        public short scrollCode;
        public int position;

        /// <summary>
        /// Copies both arguments as given; no range check is made.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnHScrollEvent(short scrollCode, int position)
        {
            this.scrollCode = scrollCode;
            this.position = position;
        }
    }
}
