using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the window handle passed with a got-focus event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnSetFocusEvent
    {
        public int hWnd;

        /// <summary>
        /// The handle is kept as a 32-bit int, exactly as it is passed in.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnSetFocusEvent(int hWnd)
        {
            this.hWnd = hWnd;
        }
    }
}
