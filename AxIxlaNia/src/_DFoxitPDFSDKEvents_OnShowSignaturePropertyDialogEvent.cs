using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the signature field and a writable bDefault flag for a property dialog.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEvent
    {
        public PDFSignatureField signatureField;
        public bool bDefault;

        /// <summary>
        /// Keeps a reference to the field; bDefault is stored as given.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEvent(PDFSignatureField signatureField, bool bDefault)
        {
            this.signatureField = signatureField;
            this.bDefault = bDefault;
        }
    }
}
