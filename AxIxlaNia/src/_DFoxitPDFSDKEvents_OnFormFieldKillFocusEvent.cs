using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnFormFieldKillFocus. Handler changes are not passed back to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnFormFieldKillFocusEvent
    {
        public PDFFormField pFormField;

        public _DFoxitPDFSDKEvents_OnFormFieldKillFocusEvent(PDFFormField pFormField)
        {
            this.pFormField = pFormField;
        }
    }
}
