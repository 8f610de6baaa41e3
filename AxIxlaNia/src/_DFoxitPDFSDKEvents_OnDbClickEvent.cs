using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnDbClick. Nothing here is passed back to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnDbClickEvent
    {
        public int x;
        public int y;
        public int pageIndex;

        public _DFoxitPDFSDKEvents_OnDbClickEvent(int x, int y, int pageIndex)
        {
            this.x = x;
            this.y = y;
            this.pageIndex = pageIndex;
        }
    }
}
