using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnCloseDocument. A changed filePath never reaches the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnCloseDocumentEvent
    {
        public string filePath;

        public _DFoxitPDFSDKEvents_OnCloseDocumentEvent(string filePath)
        {
            this.filePath = filePath;
        }
    }
}
