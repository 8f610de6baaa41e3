// Stand-in for the COM interop of the PDF ActiveX control: the annotations of one page.
namespace IxlaNia
{
    public interface PDFPageAnnots
    {
        int GetAnnotsCount();
        PDFAnnot GetAnnot(int index);
        PDFAnnot GetAnnotsAt(int index);
        PDFAnnot GetLTAnnot(int index);
        void ReleaseLTAnnot(PDFAnnot annot);
        PDFAnnot GetAnnotByName(string name);
        int GetAnnotIndex(PDFAnnot annot);
        PDFAnnot AddAnnot(object refAnnot, string subType, float left, float top, float right, float bottom);
        void RemoveAnnot(PDFAnnot annot);
    }
}
