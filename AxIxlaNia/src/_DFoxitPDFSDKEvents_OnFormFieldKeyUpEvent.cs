using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// keyCode, as left after all handlers, is written back to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnFormFieldKeyUpEvent
    {
        public PDFFormField pFormField;
        public int keyCode;

        public _DFoxitPDFSDKEvents_OnFormFieldKeyUpEvent(PDFFormField pFormField, int keyCode)
        {
            this.pFormField = pFormField;
            this.keyCode = keyCode;
        }
    }
}
