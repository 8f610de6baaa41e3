using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the window handle passed with a lost-focus event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnKillFocusEvent
    {
        public int hWnd;

        /// <summary>
        /// The handle is kept as a 32-bit int, exactly as it is passed in.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnKillFocusEvent(int hWnd)
        {
            this.hWnd = hWnd;
        }
    }
}
