using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the path reported by a document-open event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnOpenDocumentEvent
    {
        public string filePath;

        /// <summary>
        /// The path is stored as given; null is kept as null.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnOpenDocumentEvent(string filePath)
        {
            this.filePath = filePath;
        }
    }
}
