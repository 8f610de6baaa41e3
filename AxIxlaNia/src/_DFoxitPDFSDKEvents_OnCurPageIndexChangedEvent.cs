using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Both indexes come from the control. Changing them in a handler has no effect.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnCurPageIndexChangedEvent
    {
        public int curPageIndex;
        public int prevPageIndex;

        public _DFoxitPDFSDKEvents_OnCurPageIndexChangedEvent(int curPageIndex, int prevPageIndex)
        {
            this.curPageIndex = curPageIndex;
            this.prevPageIndex = prevPageIndex;
        }
    }
}
