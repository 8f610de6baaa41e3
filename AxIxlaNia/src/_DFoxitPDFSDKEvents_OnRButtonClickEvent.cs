using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the position and page index of a right-button click.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnRButtonClickEvent
    {
        public int x;
        public int y;
        public int pageIndex;

        /// <summary>
        /// Copies the coordinates and the page index as given.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnRButtonClickEvent(int x, int y, int pageIndex)
        {
            this.x = x;
            this.y = y;
            this.pageIndex = pageIndex;
        }
    }
}
