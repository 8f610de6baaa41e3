using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the arguments of one vertical scroll event as public fields.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnVScrollEvent
    {
        public short scrollCode;
        public int position;

        /// <summary>
        /// Copies both arguments as given; no range check is made.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnVScrollEvent(short scrollCode, int position)
        {
            this.scrollCode = scrollCode;
            this.position = position;
        }
    }
}
