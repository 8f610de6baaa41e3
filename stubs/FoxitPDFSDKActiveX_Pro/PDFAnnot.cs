// Stand-in for the COM interop of the PDF ActiveX control (its annotation, form and page
// interfaces): plain interfaces with the members the code calls. No renderer stands behind them,
// so nothing in this build hands out an object that implements them.
namespace IxlaNia
{
    public interface PDFAnnot
    {
        bool Hidden { get; set; }
        bool Locked { get; set; }
        string Name { get; set; }
        string Author { get; set; }
        string Subject { get; set; }
        string Description { get; set; }
        short Thickness { get; set; }
        int BorderStyle { get; set; }
        int Opacity { get; set; }
        uint Color { get; set; }
        uint FillColor { get; set; }

        int GetType();
        string GetSubType();
        string GetContents();
        void SetContents(string contents);
        string GetPrivateFlag();
        void SetPrivateFlag(string flag);
        int GetRect(ref float left, ref float top, ref float right, ref float bottom);
        void SetRect(float left, float top, float right, float bottom);
        float GetRectLeft();
        float GetRectTop();
        float GetRectRight();
        float GetRectBottom();
        void SetImage(string imagePath);
        void SetVertices(float[] points);
        void SetLinkFile(string filePath, int linkType);
        void SetMediaPoster(string posterPath);
        void SetStartingPoint(float x, float y);
        void SetEndingPoint(float x, float y);
        void ResetAppearanceStream();
    }
}
