using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnAnnotCreated. Handler edits are discarded, not returned to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnAnnotCreatedEvent
    {
        public int pageIndex;
        public int annotIndex;

        public _DFoxitPDFSDKEvents_OnAnnotCreatedEvent(int pageIndex, int annotIndex)
        {
            this.pageIndex = pageIndex;
            this.annotIndex = annotIndex;
        }
    }
}
