using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnAnnotRButtonDown. bDefault, as the last handler leaves it, is written back
    /// to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnAnnotRButtonDownEvent
    {
        public PDFAnnot annot;
        public float x;
        public float y;
        public bool bDefault;

        public _DFoxitPDFSDKEvents_OnAnnotRButtonDownEvent(PDFAnnot annot, float x, float y, bool bDefault)
        {
            this.annot = annot;
            this.x = x;
            this.y = y;
            this.bDefault = bDefault;
        }
    }
}
