// Stand-in for the COM interop of the PDF ActiveX control: the document's form and its fields.
namespace IxlaNia
{
    public interface IPDFForm
    {
        PDFFormField GetFieldByName(string fieldName);
        PDFFormField GetLTFieldByName(string fieldName, int index);
        PDFFormField AddField(string fieldName, string fieldType, int pageIndex, float left, float top, float right, float bottom);
    }

    public interface IPDFFormField
    {
        string ID { get; }
        string Type { get; }
        string Value { get; set; }
        string Tooltip { get; set; }
        string FontName { get; set; }
        short FontSize { get; set; }
        uint TextColor { get; set; }
        uint BackgroundColor { get; set; }
        bool IsHidden { get; set; }
        string BorderStyle { get; set; }
        int BorderWidth { get; set; }
        void SetBorderColor(uint color);
        void SetBorderColor(string colorSpace, float c1, float c2, float c3, float c4);
        float GetRectLeft();
        float GetRectTop();
        float GetRectRight();
        float GetRectBottom();
    }

    public interface PDFFormField : IPDFFormField
    {
    }

    public interface PDFSignatureField
    {
    }

    public interface Link_Dest
    {
    }
}
