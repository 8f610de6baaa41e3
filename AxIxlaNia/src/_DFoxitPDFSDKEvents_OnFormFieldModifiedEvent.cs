using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnFormFieldModified. Handler changes are not passed back to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnFormFieldModifiedEvent
    {
        public PDFFormField pFormField;

        public _DFoxitPDFSDKEvents_OnFormFieldModifiedEvent(PDFFormField pFormField)
        {
            this.pFormField = pFormField;
        }
    }
}
