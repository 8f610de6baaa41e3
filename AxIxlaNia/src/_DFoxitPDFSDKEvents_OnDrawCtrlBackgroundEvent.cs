using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Four edges in the order the control sends them, not a width and height. Handler edits never
    /// go back.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEvent
    {
        public int hdc;
        public int left;
        public int top;
        public int right;
        public int bottom;

        public _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEvent(int hdc, int left, int top, int right, int bottom)
        {
            this.hdc = hdc;
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }
}
