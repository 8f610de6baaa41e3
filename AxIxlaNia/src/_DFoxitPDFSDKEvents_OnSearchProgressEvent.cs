using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the current page and the total page count of a search.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnSearchProgressEvent
    {
        public int pageIndex;
        public int pageCount;

        /// <summary>
        /// No check is made that pageIndex lies below pageCount.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnSearchProgressEvent(int pageIndex, int pageCount)
        {
            this.pageIndex = pageIndex;
            this.pageCount = pageCount;
        }
    }
}
