using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnErrorOccurred. The message is only reported; edits are not returned.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnErrorOccurredEvent
    {
        public string errorMsg;

        public _DFoxitPDFSDKEvents_OnErrorOccurredEvent(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }
    }
}
