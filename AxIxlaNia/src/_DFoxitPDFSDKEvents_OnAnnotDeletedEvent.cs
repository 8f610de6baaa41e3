using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnAnnotDeleted. Handler edits are discarded, not returned to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnAnnotDeletedEvent
    {
        public int pageIndex;
        public int annotIndex;

        public _DFoxitPDFSDKEvents_OnAnnotDeletedEvent(int pageIndex, int annotIndex)
        {
            this.pageIndex = pageIndex;
            this.annotIndex = annotIndex;
        }
    }
}
