using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnAnnotModified. Handler edits are discarded, not returned to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnAnnotModifiedEvent
    {
        public int pageIndex;
        public int annotIndex;

        public _DFoxitPDFSDKEvents_OnAnnotModifiedEvent(int pageIndex, int annotIndex)
        {
            this.pageIndex = pageIndex;
            this.annotIndex = annotIndex;
        }
    }
}
