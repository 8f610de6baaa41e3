using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the signature field passed with a verifying event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnVerifyingEvent
    {
        public PDFSignatureField signatureField;

        /// <summary>
        /// Keeps a reference to the field that was passed in.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnVerifyingEvent(PDFSignatureField signatureField)
        {
            this.signatureField = signatureField;
        }
    }
}
