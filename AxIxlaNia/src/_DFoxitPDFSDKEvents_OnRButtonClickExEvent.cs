using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds a right-button click together with a writable bDefault flag.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnRButtonClickExEvent
    {
        public int x;
        public int y;
        public int pageIndex;
        /// <summary>
        /// bDefault is a public field, so a handler can set it after construction.
        /// </summary>
        public bool bDefault;

        /// <summary>
        /// Copies all four arguments unchanged.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnRButtonClickExEvent(int x, int y, int pageIndex, bool bDefault)
        {
            this.x = x;
            this.y = y;
            this.pageIndex = pageIndex;
            this.bDefault = bDefault;
        }
    }
}
