using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the error code reported when a file is opened.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnOpenFileEvent
    {
        public short errorCode;

        /// <summary>
        /// The code is stored unchanged; its meaning is not defined here.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnOpenFileEvent(short errorCode)
        {
            this.errorCode = errorCode;
        }
    }
}
