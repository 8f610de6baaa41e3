using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the signature field passed with a set-signature-info event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnSetSignatureInfoEvent
    {
        public PDFSignatureField signatureField;

        /// <summary>
        /// Keeps a reference to the field that was passed in; it is not copied.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnSetSignatureInfoEvent(PDFSignatureField signatureField)
        {
            this.signatureField = signatureField;
        }
    }
}
