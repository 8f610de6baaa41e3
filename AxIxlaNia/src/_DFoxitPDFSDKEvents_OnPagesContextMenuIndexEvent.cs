using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the chosen menu index and the page indexes of a page context menu.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEvent
    {
        public short menuIndex;
        public object pageIndexes;

        /// <summary>
        /// pageIndexes is an untyped object and is stored without any conversion.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEvent(short menuIndex, object pageIndexes)
        {
            this.menuIndex = menuIndex;
            this.pageIndexes = pageIndexes;
        }
    }
}
