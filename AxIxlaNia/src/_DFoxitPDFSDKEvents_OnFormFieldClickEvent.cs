using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnFormFieldClick. Handler changes are not passed back to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnFormFieldClickEvent
    {
        public PDFFormField pClickedField;

        public _DFoxitPDFSDKEvents_OnFormFieldClickEvent(PDFFormField pClickedField)
        {
            this.pClickedField = pClickedField;
        }
    }
}
