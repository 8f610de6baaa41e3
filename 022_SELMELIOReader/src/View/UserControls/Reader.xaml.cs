using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using IxlaNia;
using SELMELIO.Utilities;
using SELMELIO.Reader.Enums;
using SELMELIO.Reader.Model;
using SELMELIO.Logs;
using SELMELIO.Reader.Wrapper;
using System.Windows.Forms;
using SELMELIO.Reader.Utils;

using System.Diagnostics.CodeAnalysis;
using EventArgs = System.EventArgs;
using SELMELIO.WinAPI;

namespace SELMELIO.Reader.View.UserControls
{
    /// <summary>
    /// Reader.xaml 的交互逻辑
    /// </summary>
    public partial class Reader : System.Windows.Controls.UserControl
    {
        #region public properties
        /// <summary>
        /// 边缘间距
        /// </summary>
        public static readonly DependencyProperty BookMarginProperty = DependencyProperty.Register("BookMargin", typeof(Thickness), typeof(Reader), new PropertyMetadata(new Thickness(-20, -10, -20,-20), OnBookMarginChangedCallback));
        /// <summary>
        /// Per-control state kept across mouse events: the last pointer position, and whether a
        /// button is held down between press and release.
        /// </summary>
        private JsonHelper mJsHelper = new JsonHelper();
        private int mMouseX;
        private int mMouseY;
        private System.Drawing.Point mMousePoint;
        private bool mIsMouseDown = false;

        /// <summary>
        /// Every member carries NoInlining, so the JIT never folds it into a caller. Each call
        /// keeps its own stack frame, and stack traces and method lookup see the method under its
        /// own name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ImportAnnotsFromFDFFile(string fdfFilePath)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ImportAnnotsFromFDFFileEx(int pageIndex, string fdfFilePath)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportAnnotsToFDFFile(string fdfFilePath)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportAnnotsToFDFFileEx(int pageIndex, string fdfFilePath)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBDrawAnnot(bool bDrawAnnot)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PDFPageAnnots GetPageAnnots(int pageIndex)
        {
            return null;
        }
        #endregion

        #region public function
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PDFAnnot AddImageAnnot(string strImagePath, float left, float top, float right, float bottom,
           string strContent, int nPageIndex, string annotName = "")
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PDFAnnot AddPolygonAnnot(float left, float top, float right, float bottom, string strContent,
           int nPageIndex, float[] points, string annotName = "")
        {
            return null;
        }

        /// <summary>
        /// fillColor and color are packed uint colours. Both default to 0 when the caller omits
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AddResAnnot(string strImagePath, int pageindex, string strFilePath, short nThickness, float left,
           float top, float right, float bottom, int nLinkeType, bool bSetLink, bool isCharacterRect, bool bSetImageToolFlg = false, uint fillColor = 0, uint color = 0)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DelAnnotByPoint(int nPageIndex, float left, float top)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DelAnnotByContainPoint(List<string> lstType, int nPageIndex, float left, float top)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DelImageAnnotByID(int nPageIndex, string id)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelAnnot(int pageIndex, PDFAnnot annot)
        {
        }

        /// <summary>
        /// Without a subType argument, the link is created with the subtype string "Rectangle
        /// Link".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PDFAnnot AddLinkAnnot(float left, float top, float right, float bottom, int nPageIndex,
           string subType = "Rectangle Link")
        {
            return null;
        }

        /// <summary>
        /// Coordinates the caller omits arrive as float.MinValue. No real page coordinate takes
        /// that value, so it can mark a missing rectangle edge.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AddRecLink(int pageIndex, string annotid, int realskippage, float left = float.MinValue, float top = float.MinValue, float right = float.MinValue, float bottom = float.MinValue)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReloadRecLink(int sdkCurrentPage, int skipIndex, string annotid, string realskipIndex, float left, float top, float right, float bottom) { return 0; }

        /// <summary>
        /// pageIndex defaults to -1 when the caller does not name a page, and 0 is a valid page
        /// index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetResLocation(int nIndex, int pageIndex = -1)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RemoveAnnotByIndex(int nIndex)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AddCardResImage(string strImagePath, int pageindex, string character, short nThickness, float left, float top, float right, float bottom, int nLinkeType = 3,
          bool bSetLink = false, bool bSetImageToolFlg = false, uint fillColor = 0, uint color = 0)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SetResLocation(int nIndex, double dx, double dY, double dHeight, double dWidth)
        {
            return null;
        }

        /// <summary>
        /// Adds the field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="content">The content.</param>
        /// <param name="textSize">Size of the text.</param>
        /// <param name="textFont">The text font.</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="fieldType">Type of the field.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        /// <param name="fontColor">Color of the font.</param>
        /// <param name="background">The background.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IPDFFormField AddField(string fieldName, string content, short textSize, string textFont, string tooltip, string fieldType,
           int pageIndex, float left, float top, float right, float bottom, System.Windows.Media.Color fontColor, System.Windows.Media.Color background)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultStyle()
        {
        }

        /// <summary>
        /// Packs a WPF Color into the uint colour form used by the colour parameters in this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint ParseRGB(System.Windows.Media.Color color)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IPDFForm GetCurrentForm()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertPDFPageToImage(string pdfFile, int pageIndex, string imageFilePath, int imageWidth, int imageHeight)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClosePdfFile()
        {
        }

        /// <summary>
        /// size gives the byte count of the buffer object, and password is used for encrypted
        /// documents.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OpenBuffer(object buffer, int size, string password)
        {
            return true;
        }
        #endregion

        #region public function
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OpenFile(string filePath, string password)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveAs(string filePath)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetUserPassword(string password)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetOwnerPassword(string password)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InsertNewPage(int pageIndex, int pageWidth, int pageHeight)
        {
            return true;
        }

        /// <summary>
        /// pageRangeString selects which pages of the source file are inserted at nInsertAt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InsertPage(int nInsertAt, string pdfFilePath, string password, string pageRangeString)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportPagesToPDF(string pdfFilePath, string pageRangeString)
        {
            return true;
        }

        /// <summary>
        /// count is the number of pages removed, starting at pageIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeletePage(int pageIndex, int count)
        {
            return true;
        }

        /// <summary>
        /// Starts a new document search. FindNext continues from the last hit, in the direction set
        /// by bSearchDown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool FindFirst(string search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool FindNext(bool bSearchDown)
        {
            return true;
        }

        /// <summary>
        /// FindPageFirst searches a single page, and FindPageNext continues the same search.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindPageFirst(int nPageIndex, string search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindPageNext()
        {
            return null;
        }

        /// <summary>
        /// Searches a file on disk without opening it in the viewer. FindFileNext continues that
        /// search.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindFileFirst(string file_path, string search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindFileFirstEx(string file_path, string password, object search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindFileNext()
        {
            return null;
        }

        /// <summary>
        /// Searches a document held in memory. fileSize gives the buffer length in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindMemFileFirst(object buffer, int fileSize, string password, string search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FindClose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToSearchResult(FindResult findresult)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SearchAndHighlightAllTextOnPage(string searchstring, bool bMatchCase, bool bMatchWholeWord, int PageNo)
        {
        }

        /// <summary>
        /// Alpha is passed as a short, separately from the packed fill colour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSearchHighlightFillColor(uint FillColor, short Alpha)
        {
        }
        #endregion

        #region 使CTRL+左键  可以选中text，CTRL+右键可以进行highlight操作
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetViewRect(float left, float top, float width, float height)
        {
        }
        #endregion

        /// <summary>
        /// 边缘间距
        /// </summary>
        public Thickness BookMargin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Thickness);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Static DependencyProperty callback. It receives the owning Reader as d and the new
        /// Thickness in e.NewValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnBookMarginChangedCallback(object d, DependencyPropertyChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBookMarginChanged(Thickness margin)
        {
        }

        /// <summary>
        /// 当前阅读窗口最左边的页码.
        /// 如果是连续翻页的模式，该值不一定准确返回当前页码.
        /// </summary>
        public int CurLeftPage
        {
            // In continuous-scroll mode, the page at the left edge of the window may not be the
            // current page.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 单页的高度，在双页模式下，这个属性是有用的
        /// </summary>
        public int SinglePageHeight
        {
            // Set only inside this class. It matters in double-sheet layout, where one sheet holds
            // two pages.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        /// <summary>
        /// 单页的宽度，在双页模式下，这个属性是有用的
        /// </summary>
        public int SinglePageWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        /// <summary>
        /// 表示设备无关邻域的原点（左上角），这个原点总是跟位于Reader控件左上角的页面的左上角坐标重合
        /// </summary>
        public System.Drawing.Point PagePoint
        {
            // This origin always coincides with the top-left corner of the page at the Reader's
            // top-left. Set only inside this class.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return System.Drawing.Point.Empty;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        /// <summary>
        /// 是否允许拖动显示更多内容
        /// </summary>
        public bool EnableDragToScroll
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }
        

        /// <summary>
        /// Reader加载时候创建的原生nt窗口句柄
        /// </summary>
        public IntPtr ReaderWnd
        {
            // Handle of the native window created when the Reader loads. It is IntPtr.Zero when no
            // window exists.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return IntPtr.Zero;
            }
        }

        public event OnAnnotLButtonDownHandler OnAnnotLButtonDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        /// <summary>
        /// Backing delegate field for the OnAnnotLButtonDown event, which declares explicit add and
        /// remove accessors. Each event below follows the same pattern.
        /// </summary>
        private OnAnnotLButtonDownHandler mOnAnnotLButtonDown;

        public event OnAnnotLButtonUpHandler OnAnnotLButtonUp 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnAnnotLButtonUpHandler mOnAnnotLButtonUp;

        public event OnAnnotCreatedHandler OnAnnotCreated 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnAnnotCreatedHandler mOnAnnotCreated;

        public event OnAnnotDeletedHandler OnAnnotDeleted 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnAnnotDeletedHandler mOnAnnotDeleted;

        public event OnAnnotModifiedHandler OnAnnotModified 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnAnnotModifiedHandler mOnAnnotModified;

        public event OnAnnotRButtonDownHandler OnAnnotRButtonDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnAnnotRButtonDownHandler mOnAnnotRButtonDown;

        public event OnAnnotLButtonDbClickHandler OnAnnotLButtonDbClick 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnAnnotLButtonDbClickHandler mOnAnnotLButtonDbClick;

        public event OnPageChangeHandler OnPageChange 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnPageChangeHandler mOnPageChange;

        public event OnCurPageIndexChangedHandler OnCurPageIndexChanged 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnCurPageIndexChangedHandler mOnCurPageIndexChanged;

        public event PreviewKeyDownHandler SDKPreviewKeyDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private PreviewKeyDownHandler mSDKPreviewKeyDown;

        public event OnClickHandler OnClick 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnClickHandler mOnClick;

        public event OnDbClickHandler OnDbClick 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnDbClickHandler mOnDbClick;

        public event OnRButtonClickHandler OnRButtonClick 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnRButtonClickHandler mOnRButtonClick;

        public event OnErrorOccuredHandler OnErrorOccured 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private OnErrorOccuredHandler mOnErrorOccured;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseMove 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> mOnReaderMouseMove;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> mOnReaderMouseDown;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseUp 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> mOnReaderMouseUp;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> mOnReaderTouchDown;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchUp 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> mOnReaderTouchUp;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchMove 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> mOnReaderTouchMove;

        public event SELMELIO.Utilities.EventHandler<FoxitDrawEventArgs> OnReaderDraw 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitDrawEventArgs> mOnReaderDraw;

        public event SELMELIO.Utilities.EventHandler<string> OnDocumentOpen 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<string> mOnDocumentOpen;

        public event SELMELIO.Utilities.EventHandler<string> OnDocumentClose 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<string> mOnDocumentClose;

        public event SELMELIO.Utilities.EventHandler<EventArgs> OnDocumentChanaged 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<EventArgs> mOnDocumentChanaged;

        public event OnTextHyperLinkHandler OnTextHyperLink 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }

        private OnTextHyperLinkHandler mOnTextHyperLink;

        /// <summary>
        /// 当pdf文档缩放状态变化时（pdf文档缩放状态枚举），触发该事件
        /// </summary>
        public System.EventHandler<EventArgs> OnZoomChanged;

        public event OnFormFieldClickHandler OnFormFieldClick 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }

        private OnFormFieldClickHandler mOnFormFieldClick;

        public event OnFormFieldModifiedHandler OnOnFormFieldModified 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }

        private OnFormFieldModifiedHandler mOnFormFieldModified;

        public event SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> OnReaderKeyDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> mOnReaderKeyDown;

        public event SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> OnReaderKeyUp 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> mOnReaderKeyUp;

        /// <summary>
        /// 布局下文档缩放的事件
        /// </summary>
        public event SELMELIO.Utilities.EventHandler<FoxitZoomEventArgs> OnReaderTouchZoom 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitZoomEventArgs> mOnReaderTouchZoom;

        #region 构造函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Reader() 
        {
            // InitializeComponent must run first, because it creates the winHost and winFormHost
            // elements declared in the XAML. Any code that reaches them earlier finds null.
            InitializeComponent();
        }
        #endregion

        #region 用户方法
        /// <summary>
        /// Both flags default to false, so a plain call starts the SDK without quick-page or
        /// stream-reading mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitPdfSDK(bool enablequickpage = false, bool streamReading = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetPdfSDK()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalInitSdk()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSDKToolDisable()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSdkToolsEnable()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckAndRegisterSDK()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSDKEvent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnDocumentChange(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotLButtonDown(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotLButtonDownEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotLButtonUp(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotLButtonUpEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotCreated(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotCreatedEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotDeleted(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotDeletedEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotModified(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotModifiedEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotRButtonDown(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotRButtonDownEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotLButtonDbClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnPageChange(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnCurPageIndexChanged(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnCurPageIndexChangedEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnClickEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnDbClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnDbClickEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnRButtonClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnRButtonClickEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnErrorOccured(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnErrorOccurredEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderDraw(object sender, FoxitDrawEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderMouseMove(object sender, FoxitMouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderMouseDown(object sender, FoxitMouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderMouseUp(object sender, FoxitMouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnCloseDocument(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnCloseDocumentEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnOpenDocument(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnOpenDocumentEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderTouchMove(object sender, FoxitTouchEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderTouchUp(object sender, FoxitTouchEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderTouchDown(object sender, FoxitTouchEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderTouchZoom(object sender, FoxitZoomEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnTextHyperLink(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnTextHyperLinkEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnZoomChange(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Msdks the on form field click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AxIxlaNia._DFoxitPDFSDKEvents_OnFormFieldClickEvent"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnFormFieldClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnFormFieldClickEvent e)
        {
        }

        /// <summary>
        /// Msdks the on form field modified.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AxIxlaNia._DFoxitPDFSDKEvents_OnFormFieldModifiedEvent"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnFormFieldModified(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnFormFieldModifiedEvent e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderKeyUp(object sender, FoxitKeyboardEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderKeyDown(object sender, FoxitKeyboardEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHandTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetImageTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNoteTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCreateTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRubberTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPencilTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLineTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSquigglyTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRectangleTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEllipseTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentLanguage(short language)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentLanguage(string languagePath)
        {
        }

        /// <summary>
        /// toolName selects the tool by name. GetCurTool returns the name of the active tool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurTool(string toolName)
        {
        }

        /// <summary>
        /// The margin applies to the form host, separate from BookMargin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPdfFormHostMargin(Thickness thickness)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCurTool()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAnnotDefaultProperties(string strPro)
        {
        }

        /// <summary>
        /// The result tells the caller whether the cursor image at imagePath was applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangePencilToolCursor(string imagePath)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetZoom(int zoomLevel)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ZoomAuto()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetZoomLevel()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPDFFocus()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDoubleSheet()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDoubleSheet()
        {
        }

        /// <summary>
        /// This is the layout setter used when the SDK was started with streamReading set in
        /// InitPdfSDK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStreamReadingDoubleSheet()
        {
        }

        /// <summary>
        /// The method name is spelled "Singe" and must stay so for existing callers. The same holds
        /// for SetStreamReadingSingeSheet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSingeSheet()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStreamReadingSingeSheet()
        {
        }

        /// <summary>
        /// The page point comes from the position recorded by the mouse events, not from the
        /// current cursor query.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPageMousePoint(out PointF point, out int pageIndex)
        {
            // C# requires out parameters to be assigned on every path. Callers therefore always
            // receive PointF.Empty and page 0 alongside the true result.
            point = PointF.Empty;
            pageIndex = 0;
            return true;
        }

        /// <summary>
        /// Converts screen coordination to the PDF current page coordination
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointF ScreenPointToPagePoint(double x, double y, out int pageIndex)
        {
            // The out page index must be set before returning. Here it is always 0, and the
            // returned point is PointF.Empty.
            pageIndex = 0;
            return PointF.Empty;
        }

        /// <summary>
        /// Uses System.Drawing points, in pixels, unlike WPF's device-independent units.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Drawing.Point PointToClient(System.Drawing.Point pointScreen)
        {
            return System.Drawing.Point.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Drawing.Point PointToScreen(System.Drawing.Point pointClient)
        {
            return System.Drawing.Point.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Drawing.Point PointToScreenEx(System.Drawing.Point pClient)
        {
            return System.Drawing.Point.Empty;
        }

        /// <summary>
        /// The client point is relative to the ActiveX viewer, not to the WPF control. The page
        /// index and page X and Y are written back through ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConvertClientCoordToPageCoord(System.Drawing.Point pointPdfActiveX, ref int pageIndex, ref float pPageX, ref float pPageY)
        {
            return true;
        }

        /// <summary>
        /// The Ex variant passes page index and coordinates as ref object. Callers must box their
        /// values beforehand and unbox the results, because the types are not checked at compile
        /// time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConvertClientCoordToPageCoordEx(System.Drawing.Point pointPdfActiveX, ref object pageIndex, ref object pPageX, ref object pPageY)
        {
            return true;
        }

        /// <summary>
        /// There are two overloads with the same result: one takes the page position as an integer
        /// System.Drawing.Point, the other as float X and Y. The client coordinates come back
        /// through the ref ints.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConvertPageCoordToClientCoord(int nPageIndex, System.Drawing.Point pointPage, ref int pnClientX, ref int pnClientY)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConvertPageCoordToClientCoord(int pageIndex, float pageX, float pageY, ref int pnClientX, ref int pnClientY)
        {
            return true;
        }

        /// <summary>
        /// The rectangle is returned as floats in page units for the given page index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Drawing.RectangleF GetPageRectangle(int pageIndex)
        {
            return RectangleF.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPDFPageCount()
        {
            return 0;
        }

        /// <summary>
        /// Returns the current page index. The method name is spelled this way and must stay so for
        /// existing callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetCurPageIndnex()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToPrevPage()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToNextPage()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToPage(int nIndex)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetPageWidth(int nPageIndex)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetPageHeight(int nPageIndex)
        {
            return 0;
        }

        /// <summary>
        /// argb packs alpha, red, green and blue into one int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDisplayBackgroundColor(int argb)
        {
        }

        /// <summary>
        /// factor scales the exported image. At the default 1.0 the output matches the current
        /// size, and at 2.0 each side is doubled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ExportCurViewToPng(string imgDir, float factor = 1.0f)
        {
            return null;
        }

        /// <summary>
        /// factor scales the exported page image in the same way as ExportCurViewToPng.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ExportPdfToPng(int pageIndex, string imgPath, float factor = 1.0f)
        {
            return null;
        }

        /// <summary>
        /// This is the flip variant of ExportPdfToPng, with the same factor scaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ExportPdfToFlipPng(int pageIndex, string imgPath, float factor = 1.0f)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PerfReaderDraw()
        {
        }

        /// <summary>
        /// 跳转到pdf页面的某个坐标位子，使其位于Reader窗口的左上角
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageX"></param>
        /// <param name="pageY"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToPagePos(int pageIndex, float pageX, float pageY)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int InnerGetCurLeftPageIndex()
        {
            return 0;
        }
        #endregion

        #region 扩展函数(非SDK提供的)
        /// <summary>
        /// 获取加载文档的名称
        /// </summary>
        /// <returns> 返回文档的名称</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFilePath()
        {
            return null;
        }

        /// <summary>
        /// 获取PDFActiveX控件在当前屏幕客户区的Rect，在计算着点的转换中，都是以此Rect为基准
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Drawing.Rectangle GetPdfGetReaderRect()
        {
            // All point conversions are measured from this rectangle, so it must reflect the
            // viewer's current screen position.
            return System.Drawing.Rectangle.Empty;
        }

        /// <summary>
        /// Get the selected text.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSelectedText()
        {
            return null;
        }

        /// <summary>
        /// boxName names which page box to read for the given page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoxRectangle GetPageBoxRectangle(int nPageIndex, string boxName)
        {
            return null;
        }
        #endregion

        #region
        /// <summary>
        /// 捕获鼠标
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr SetCapture()
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// 释放鼠标
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReleaseCapture()
        {
            return true;
        }
        #endregion
    }
}
