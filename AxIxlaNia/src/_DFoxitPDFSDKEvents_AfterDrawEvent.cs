using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for AfterDraw. A handler's changes never go back to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_AfterDrawEvent
    {
        public int hdc;

        public _DFoxitPDFSDKEvents_AfterDrawEvent(int hdc)
        {
            this.hdc = hdc;
        }
    }
}
