using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the result code of a finished upload.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnUploadFinishEvent
    {
        public short result;

        /// <summary>
        /// The code is stored unchanged; its meaning is not defined here.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnUploadFinishEvent(short result)
        {
            this.result = result;
        }
    }
}
