using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the signature field passed with a signing event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnSigningEvent
    {
        public PDFSignatureField signatureField;

        /// <summary>
        /// Keeps a reference to the field that was passed in.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnSigningEvent(PDFSignatureField signatureField)
        {
            this.signatureField = signatureField;
        }
    }
}
