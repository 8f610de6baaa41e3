using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnFilePathInvalidate. A changed filePath is not sent back.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnFilePathInvalidateEvent
    {
        public string filePath;

        public _DFoxitPDFSDKEvents_OnFilePathInvalidateEvent(string filePath)
        {
            this.filePath = filePath;
        }
    }
}
