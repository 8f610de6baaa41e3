// Stand-in for the COM interop of the PDF ActiveX control: one text search hit, and a page box.
namespace IxlaNia
{
    public interface FindResult
    {
    }

    public interface BoxRectangle
    {
        float Left { get; }
        float Top { get; }
        float Right { get; }
        float Bottom { get; }
    }

    public class AnnotEventArgs : System.EventArgs
    {
        public PDFAnnot annot;
    }

    public enum FS_ANNOTTYPE_ENUM
    {
        FreeText,
        HotZone
    }

    public enum FS_ANNOTTYPE_ENUM_EX
    {
        FS_ANNOTTYPE_EX_COMMON_TRANSFORM_GROUP,
        FS_ANNOTTYPE_EX_HOTZOON_SWITCH_OBJ
    }
}
