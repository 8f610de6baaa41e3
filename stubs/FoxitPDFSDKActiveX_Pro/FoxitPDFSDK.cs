// Stand-in for the COM interop of the PDF ActiveX control: the control's own interface, as far as
// the code calls it. The control is a renderer that no package serves: the class id below is the
// stand-in's own, no control is registered under it, so the ActiveX host that wraps it
// (AxIxlaNia.AxFoxitPDFSDK) creates no control and shows no document.
using System.Drawing;
using System.Runtime.InteropServices;

namespace IxlaNia
{
    public interface _DFoxitPDFSDK
    {
        int PageCount { get; }
        int CurPage { get; }
        int ZoomLevel { get; set; }
        int Layout { get; set; }
        int Rotation { get; set; }
        int DocumentType { get; }
        int HCurPos { get; }
        int VCurPos { get; }
        uint BackgroundColor { get; set; }
        bool ShowCaret { get; set; }
        bool HoverAnnots { get; set; }
        ApplicationView ApplicationView { get; }

        bool OpenFile(string filePath, string password);
        bool OpenBuffer(object buffer, int size, string password);
        void CloseFile();
        void CancelLoadDocument();
        void Save();
        void SaveAs(string filePath);
        bool SetUserPassword(string password);
        bool SetOwnerPassword(string password);
        bool InsertNewPage(int pageIndex, int pageWidth, int pageHeight);
        bool InsertPage(int insertAt, string pdfFilePath, string password, string pageRange);
        bool ExportPagesToPDF(string pdfFilePath, string pageRange);
        bool DeletePage(int pageIndex, int count);
        bool ConvertPDFPageToImage(string pdfFile, int pageIndex, string imageFilePath, int imageWidth, int imageHeight);

        bool FindFirst(string searchString, bool matchCase, bool matchWholeWord);
        bool FindNext(bool searchDown);
        FindResult FindPageFirst(int pageIndex, string searchString, bool matchCase, bool matchWholeWord);
        FindResult FindPageNext();
        FindResult FindFileFirst(string filePath, string searchString, bool matchCase, bool matchWholeWord);
        FindResult FindFileFirstEx(string filePath, string password, object searchString, bool matchCase, bool matchWholeWord);
        FindResult FindFileNext();
        FindResult FindMemFileFirst(object buffer, int fileSize, string password, string searchString, bool matchCase, bool matchWholeWord);
        void FindClose();
        void GoToSearchResult(FindResult findResult);
        void HighlightSearchResult(FindResult findResult);
        void SetSearchHighlightFillColor(uint fillColor, short alpha);

        PDFPageAnnots GetPageAnnots(int pageIndex);
        IPDFForm GetCurrentForm();
        bool ImportAnnotsFromFDFFile(string fdfFilePath);
        bool ImportAnnotsFromFDFFileEx(int pageIndex, string fdfFilePath);
        bool ExportAnnotsToFDFFile(string fdfFilePath);
        bool ExportAnnotsToFDFFileEx(int pageIndex, string fdfFilePath);
        void FDFSetApRefAnnotDrawFlags(bool enable, int flags);
        void SetDrawAnnots(bool drawAnnots);
        void SetAnnotDefaultProperties(string properties);
        bool SetPencilToolCursor(string imagePath);

        void SetCurrentTool(string toolName);
        string GetCurrentTool();
        void SetCurrentLanguage(short language);
        void SetLanguageFile(string languagePath);
        void SetViewRect(float left, float top, float width, float height);
        void SetPageMargin(int left, int top, int right, int bottom);
        void SetDragToScroll(bool enable);

        void GoToPage(int pageIndex);
        void GoToPrevPage();
        void GoToNextPage();
        void GoToPagePos(int pageIndex, float pageX, float pageY);
        float GetPageWidth(int pageIndex);
        float GetPageHeight(int pageIndex);
        BoxRectangle GetPageBoxRectangle(int pageIndex, string boxName);
        string GetSelectedText();
        void Refresh();

        bool ConvertClientCoordToPageCoord(int clientX, int clientY, ref int pageIndex, ref float pageX, ref float pageY);
        bool ConvertClientCoordToPageCoordEx(int clientX, int clientY, ref object pageIndex, ref object pageX, ref object pageY);
        bool ConvertPageCoordToClientCoord(int pageIndex, float pageX, float pageY, ref int clientX, ref int clientY);
        int PXYtoFPDFPage(int x, int y);
        int FPDFPageTofxPointX(int x);
        int FPDFPageTofxPointY(int y);
        float FPDFPageTofxSizeX(float x);
        float FPDFPageTofxSizeY(float y);
        int GetVisiblePageIndex();
        Point PointToScreenLocation(Point point);
        PDFPage Page(int pageIndex);
        void SetCurrentDevice(string device);
        int GetDC();
    }

    public interface FoxitPDFSDK : _DFoxitPDFSDK
    {
    }

    [ComImport]
    [Guid("5d5b7d10-1041-49ee-afe9-fd6fdbb8abf9")]
    [ClassInterface(ClassInterfaceType.None)]
    public class FoxitPDFSDKClass
    {
    }

    public interface PDFPage
    {
        Point ConvDeviceToPage(int x, int y);
    }

    public interface ApplicationView
    {
        Rectangle Bounds();
        Size MinDocSize();
    }
}
