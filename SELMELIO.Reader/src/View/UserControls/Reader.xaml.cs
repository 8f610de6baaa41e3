/*
 * Wraps a hosted PDF viewer control, kept in mSDK, in a WPF UserControl and exposes its document,
 * page, annotation, search, form, tool, zoom, layout and coordinate operations, most of them as
 * thin forwarding calls. InitPdfSDK creates the control once and places it in winFormHost. It then
 * subscribes private MSDK_ handlers to the control's events and applies the stored margin,
 * drag-to-scroll and layout settings. ResetPdfSDK disposes the control, so a later InitPdfSDK
 * builds a fresh one. Each MSDK_ handler re-raises the control's event through this class's own
 * event, with the Reader as sender; the page-change, draw, zoom and open handlers first recompute
 * PagePoint, and the mouse handlers first record the pointer position that GetPageMousePoint
 * converts. Most public methods use mSDK without a null check, so InitPdfSDK must have created the
 * control before they are called.
 */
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
        /// <summary>
        /// mMouseX and mMouseY take the screen X and Y from each move or press event. The release
        /// handler leaves them alone, so after a release they can differ from mMousePoint.
        /// </summary>
        private int mMouseX;
        private int mMouseY;
        /// <summary>
        /// This is the point GetPageMousePoint converts to page coordinates. It is overwritten by
        /// every move, press and release event, so it always holds the most recent of the three.
        /// </summary>
        private System.Drawing.Point mMousePoint;
        private bool mIsMouseDown = false;
        /// <summary>
        /// The control, made by InitPdfSDK and hosted in winFormHost; null before and after a reset.
        /// </summary>
        private FoxitPdfReader mSDK;
        /// <summary>
        /// InitPdfSDK stores these two flags on every call, but only InternalInitSdk reads them,
        /// when it builds a new control. Changing them while a control exists has no effect until
        /// ResetPdfSDK and InitPdfSDK run again.
        /// </summary>
        private bool mEnableQuickPage;
        private bool mStreamReading;
        /// <summary>
        /// Set by OpenFile and cleared by OpenBuffer and ResetPdfSDK, then returned by GetFilePath.
        /// ExportPdfToPng renders from this path, so for a document opened from a buffer that
        /// method receives null as its source file.
        /// </summary>
        private string mFilePath;
        /// <summary>
        /// Starts as true and is kept even while no control exists. The EnableDragToScroll setter
        /// stores it first, and InternalInitSdk pushes it into each newly created control.
        /// </summary>
        private bool mEnableDragToScroll = true;
        /// <summary>
        /// Both sizes are filled from page 0 in MSDK_OnOpenDocument and truncated to int, e.g. a
        /// width of 595.3 becomes 595. They stay 0 until a document has opened.
        /// </summary>
        private int mSinglePageHeight;
        private int mSinglePageWidth;
        /// <summary>
        /// Backing field of PagePoint, written only by UpdatePagePoint. It keeps its previous value
        /// whenever the page-to-client conversion there fails.
        /// </summary>
        private System.Drawing.Point mPagePoint;

        /// <summary>
        /// Every member carries NoInlining, so the JIT never folds it into a caller. Each call
        /// keeps its own stack frame, and stack traces and method lookup see the method under its
        /// own name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ImportAnnotsFromFDFFile(string fdfFilePath)
        {
            // Returns the control's own success flag for reading annotations from the FDF file
            // into the open document. The Ex variant below also passes a page index.
            return mSDK.ImportAnnotsFromFDFFile(fdfFilePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ImportAnnotsFromFDFFileEx(int pageIndex, string fdfFilePath)
        {
            return mSDK.ImportAnnotsFromFDFFileEx(pageIndex, fdfFilePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportAnnotsToFDFFile(string fdfFilePath)
        {
            // Counterpart of ImportAnnotsFromFDFFile, writing annotations out to an FDF file. The
            // Ex variant again adds a page index.
            return mSDK.ExportAnnotsToFDFFile(fdfFilePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportAnnotsToFDFFileEx(int pageIndex, string fdfFilePath)
        {
            return mSDK.ExportAnnotsToFDFFileEx(pageIndex, fdfFilePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBDrawAnnot(bool bDrawAnnot)
        {
            // The public name differs from the call it makes: the flag goes to the control's
            // SetDrawAnnots unchanged.
            mSDK.SetDrawAnnots(bDrawAnnot);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PDFPageAnnots GetPageAnnots(int pageIndex)
        {
            // The annotation helpers below reach a page's annotations through this call. When it
            // yields null, they return null, -1 or false, or simply do nothing, instead of
            // touching a collection.
            return mSDK.GetPageAnnots(pageIndex);
        }
        #endregion

        #region public function
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PDFAnnot AddImageAnnot(string strImagePath, float left, float top, float right, float bottom,
           string strContent, int nPageIndex, string annotName = "")
        {
            // A missing collection for the page ends the method with null before any annotation is
            // made, so no partial annotation exists.
            PDFPageAnnots annots = GetPageAnnots(nPageIndex);
            if (annots == null)
            {
                return null;
            }
            // The rectangle is fixed at creation with the subtype "Image". The image file and the
            // contents text are applied afterwards to the annotation just returned.
            PDFAnnot annot = annots.AddAnnot(null, "Image", left, top, right, bottom);
            annot.SetImage(strImagePath);
            annot.SetContents(strContent);
            // A null or empty annotName leaves Name as the control made it. Callers that later
            // find or delete the annotation by name, as DelImageAnnotByID does, must pass a name
            // here.
            if (!string.IsNullOrEmpty(annotName))
            {
                annot.Name = annotName;
            }
            return annot;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PDFAnnot AddPolygonAnnot(float left, float top, float right, float bottom, string strContent,
           int nPageIndex, float[] points, string annotName = "")
        {
            PDFPageAnnots annots = GetPageAnnots(nPageIndex);
            if (annots == null)
            {
                return null;
            }
            // Same shape as AddImageAnnot, but with the subtype "Polygon". The bounding rectangle
            // is given here, separately from the vertices.
            PDFAnnot annot = annots.AddAnnot(null, "Polygon", left, top, right, bottom);
            // The vertex array goes to SetVertices unchanged. Because the rectangle above is set
            // independently, the caller has to keep the points inside it consistent.
            annot.SetVertices(points);
            annot.SetContents(strContent);
            if (!string.IsNullOrEmpty(annotName))
            {
                annot.Name = annotName;
            }
            return annot;
        }

        /// <summary>
        /// fillColor and color are packed uint colours. Both default to 0 when the caller omits
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AddResAnnot(string strImagePath, int pageindex, string strFilePath, short nThickness, float left,
           float top, float right, float bottom, int nLinkeType, bool bSetLink, bool isCharacterRect, bool bSetImageToolFlg = false, uint fillColor = 0, uint color = 0)
        {
            // The image marks the resource; with bSetLink it also links to the resource file. The result is
            // the new annotation's index on its page, or -1.
            PDFAnnot annot = AddImageAnnot(strImagePath, left, top, right, bottom, strFilePath, pageindex);
            // AddImageAnnot returns null only when the page has no annotation collection. That
            // case is reported to the caller as -1.
            if (annot == null)
            {
                return -1;
            }
            // Thickness and both colours are written on every call, so omitted colours set 0
            // rather than leaving the control's defaults. Colours use the packed form ParseRGB
            // produces.
            annot.Thickness = nThickness;
            annot.Color = color;
            annot.FillColor = fillColor;
            // strFilePath has already been written as the contents. Only with bSetLink does it
            // also become a link target of type nLinkeType.
            if (bSetLink)
            {
                annot.SetLinkFile(strFilePath, nLinkeType);
            }
            // With bSetImageToolFlg the control's current tool becomes "Image Tool". This is the
            // same as calling SetImageTool after this method returns.
            if (bSetImageToolFlg)
            {
                SetImageTool();
            }
            // The collection is fetched again to look up the index. GetResLocation, SetResLocation
            // and RemoveAnnotByIndex take this index as nIndex, but the last two read the page at
            // CurLeftPage, so the index only matches there when pageindex is the current left
            // page.
            return GetPageAnnots(pageindex).GetAnnotIndex(annot);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DelAnnotByPoint(int nPageIndex, float left, float top)
        {
            PDFPageAnnots annots = GetPageAnnots(nPageIndex);
            // The && short-circuit keeps AnnotHelper from ever receiving a null collection. A
            // false result therefore means either that no collection exists or that the helper
            // removed nothing.
            return annots != null && AnnotHelper.RemoveAt(annots, left, top);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DelAnnotByContainPoint(List<string> lstType, int nPageIndex, float left, float top)
        {
            PDFPageAnnots annots = GetPageAnnots(nPageIndex);
            // Same pattern as DelAnnotByPoint. lstType is handed to the helper unchanged along
            // with the point.
            return annots != null && AnnotHelper.RemoveContaining(annots, lstType, left, top);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DelImageAnnotByID(int nPageIndex, string id)
        {
            PDFPageAnnots annots = GetPageAnnots(nPageIndex);
            // id is passed as the name RemoveImageByName looks for. That name is the one
            // AddImageAnnot sets from its annotName argument.
            return annots != null && AnnotHelper.RemoveImageByName(annots, id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelAnnot(int pageIndex, PDFAnnot annot)
        {
            // When the page has no collection, the null-conditional call skips the removal and
            // nothing happens.
            GetPageAnnots(pageIndex)?.RemoveAnnot(annot);
        }

        /// <summary>
        /// Without a subType argument, the link is created with the subtype string "Rectangle
        /// Link".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PDFAnnot AddLinkAnnot(float left, float top, float right, float bottom, int nPageIndex,
           string subType = "Rectangle Link")
        {
            PDFPageAnnots annots = GetPageAnnots(nPageIndex);
            // Unlike AddRecLink, no name or contents are set here. The bare annotation, or null
            // when the page has no collection, goes back to the caller to fill in.
            return annots?.AddAnnot(null, subType, left, top, right, bottom);
        }

        /// <summary>
        /// Coordinates the caller omits arrive as float.MinValue. No real page coordinate takes
        /// that value, so it can mark a missing rectangle edge.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AddRecLink(int pageIndex, string annotid, int realskippage, float left = float.MinValue, float top = float.MinValue, float right = float.MinValue, float bottom = float.MinValue)
        {
            // Without a rectangle the link covers the whole page. The link's contents name the page it
            // jumps to, and its name is the annotation id, so ReloadRecLink finds it again.
            if (left == float.MinValue || top == float.MinValue || right == float.MinValue || bottom == float.MinValue)
            {
                // Example: on a 612 by 792 page the fallback is left 0, bottom 0, right 612, top
                // 792. Top is the larger vertical value in these page coordinates, as
                // SetResLocation also assumes.
                left = 0f;
                bottom = 0f;
                right = GetPageWidth(pageIndex);
                top = GetPageHeight(pageIndex);
            }
            // AddLinkAnnot returns null only when the page has no annotation collection, and that
            // case becomes -1 below.
            PDFAnnot annot = AddLinkAnnot(left, top, right, bottom, pageIndex);
            if (annot == null)
            {
                return -1;
            }
            // The name is the key ReloadRecLink passes to GetAnnotByName. Nothing here checks for
            // an existing link with the same annotid on the page.
            annot.Name = annotid;
            // The target page is stored as decimal text, e.g. 12 becomes "12". This is the same
            // form ReloadRecLink expects in its realskipIndex string.
            annot.SetContents(realskippage.ToString());
            return GetPageAnnots(pageIndex).GetAnnotIndex(annot);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReloadRecLink(int sdkCurrentPage, int skipIndex, string annotid, string realskipIndex, float left, float top, float right, float bottom) {
            // The old link is looked up by annotid on the same page. When it is absent, or the
            // page has no collection, the method simply adds a new link.
            PDFAnnot old = GetPageAnnots(sdkCurrentPage)?.GetAnnotByName(annotid);
            if (old != null)
            {
                DelAnnot(sdkCurrentPage, old);
            }
            int realskippage;
            // A realskipIndex that does not parse, such as "abc" or null, falls back to skipIndex;
            // "7" gives 7.
            if (!int.TryParse(realskipIndex, out realskippage))
            {
                realskippage = skipIndex;
            }
            // As in AddRecLink, float.MinValue in any edge makes the new link cover the whole
            // page. The index returned can differ from the removed link's index.
            return AddRecLink(sdkCurrentPage, annotid, realskippage, left, top, right, bottom);
        }

        /// <summary>
        /// pageIndex defaults to -1 when the caller does not name a page, and 0 is a valid page
        /// index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetResLocation(int nIndex, int pageIndex = -1)
        {
            // Any negative pageIndex, not only the default -1, selects CurLeftPage.
            if (pageIndex < 0)
            {
                pageIndex = CurLeftPage;
            }
            PDFAnnot annot = GetPageAnnots(pageIndex)?.GetAnnot(nIndex);
            if (annot == null)
            {
                return null;
            }
            // The JSON holds the page actually used and the four rectangle edges as the control
            // reports them now, not as they were passed when the annotation was added.
            return JsonHelper.Serializable(new ResLocation { PageIndex = pageIndex, Left = annot.GetRectLeft(), Top = annot.GetRectTop(), Right = annot.GetRectRight(), Bottom = annot.GetRectBottom() });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RemoveAnnotByIndex(int nIndex)
        {
            // Always reads CurLeftPage. An index taken from another page removes whatever sits at
            // that index on the current page, or nothing when there is none.
            PDFPageAnnots annots = GetPageAnnots(CurLeftPage);
            PDFAnnot annot = annots?.GetAnnot(nIndex);
            if (annot == null)
            {
                return false;
            }
            annots.RemoveAnnot(annot);
            return true;
        }

        /// <summary>
        /// Always passes isCharacterRect as true. When bSetLink is set, the character string also
        /// becomes the link target, with nLinkeType defaulting to 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AddCardResImage(string strImagePath, int pageindex, string character, short nThickness, float left, float top, float right, float bottom, int nLinkeType = 3,
          bool bSetLink = false, bool bSetImageToolFlg = false, uint fillColor = 0, uint color = 0)
        {
            // A card resource is a resource image whose contents are the card's character.
            return AddResAnnot(strImagePath, pageindex, character, nThickness, left, top, right, bottom, nLinkeType, bSetLink, true, bSetImageToolFlg, fillColor, color);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SetResLocation(int nIndex, double dx, double dY, double dHeight, double dWidth)
        {
            // (dx, dY) is the new top-left corner in page space; the rectangle keeps the given size.
            PDFAnnot annot = GetPageAnnots(CurLeftPage)?.GetAnnot(nIndex);
            if (annot == null)
            {
                return null;
            }
            // Example: dx 100, dY 700, dWidth 80, dHeight 50 give left 100, top 700, right 180,
            // bottom 650. The height is subtracted because top is the larger vertical value.
            annot.SetRect((float)dx, (float)dY, (float)(dx + dWidth), (float)(dY - dHeight));
            // GetResLocation is called without a page, so it also reads CurLeftPage, the same page
            // just edited. Its JSON therefore reflects the new rectangle.
            return GetResLocation(nIndex);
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
            // A missing form and a failed AddField both end in a null result, and no properties
            // are set in either case.
            PDFFormField field = GetCurrentForm()?.AddField(fieldName, fieldType, pageIndex, left, top, right, bottom);
            if (field == null)
            {
                return null;
            }
            // Text and background colours are packed with ParseRGB, alpha included. For example,
            // opaque black becomes 0xFF000000.
            field.Value = content;
            field.FontSize = textSize;
            field.FontName = textFont;
            field.Tooltip = tooltip;
            field.TextColor = ParseRGB(fontColor);
            field.BackgroundColor = ParseRGB(background);
            return field;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultStyle()
        {
            // InternalInitSdk calls this for each newly created control. The second argument to
            // FDFSetApRefAnnotDrawFlags ORs 1 and 2, giving 3.
            mSDK.ShowCaret = true;
            mSDK.HoverAnnots = true;
            mSDK.FDFSetApRefAnnotDrawFlags(true, 1 | 2);
        }

        /// <summary>
        /// Packs a WPF Color into the uint colour form used by the colour parameters in this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint ParseRGB(System.Windows.Media.Color color)
        {
            // Each channel byte moves into its own 8 bits, e.g. A=255, R=16, G=32, B=48 gives
            // 0xFF102030. Shifts bind tighter than |, and in the default unchecked context the
            // cast to uint keeps the bit pattern of the negative int that an alpha of 128 or more
            // produces.
            return (uint)(color.A << 24 | color.R << 16 | color.G << 8 | color.B);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IPDFForm GetCurrentForm()
        {
            return mSDK.GetCurrentForm();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertPDFPageToImage(string pdfFile, int pageIndex, string imageFilePath, int imageWidth, int imageHeight)
        {
            // Works from a file path, not from the open document. ExportPdfToPng passes
            // GetFilePath() here.
            mSDK.ConvertPDFPageToImage(pdfFile, pageIndex, imageFilePath, imageWidth, imageHeight);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClosePdfFile()
        {
            // mFilePath is left unchanged, so GetFilePath still returns the closed file's path
            // until the next open or reset.
            mSDK.CloseFile();
        }

        /// <summary>
        /// size gives the byte count of the buffer object, and password is used for encrypted
        /// documents.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OpenBuffer(object buffer, int size, string password)
        {
            // Clearing the path first means GetFilePath reports null for a buffer-backed document,
            // whether or not the open succeeds.
            mFilePath = null;
            return mSDK.OpenBuffer(buffer, size, password);
        }
        #endregion

        #region public function
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OpenFile(string filePath, string password)
        {
            // The path is recorded before the open call and is kept even when the call returns
            // false.
            mFilePath = filePath;
            return mSDK.OpenFile(filePath, password);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save()
        {
            mSDK.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveAs(string filePath)
        {
            // mFilePath is not updated here, so GetFilePath and ExportPdfToPng keep using the
            // earlier path after a save under a new name.
            mSDK.SaveAs(filePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetUserPassword(string password)
        {
            return mSDK.SetUserPassword(password);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetOwnerPassword(string password)
        {
            return mSDK.SetOwnerPassword(password);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InsertNewPage(int pageIndex, int pageWidth, int pageHeight)
        {
            // SinglePageWidth and SinglePageHeight are not recomputed here or in the other page
            // edits. They are refreshed only when a document opens.
            return mSDK.InsertNewPage(pageIndex, pageWidth, pageHeight);
        }

        /// <summary>
        /// pageRangeString selects which pages of the source file are inserted at nInsertAt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InsertPage(int nInsertAt, string pdfFilePath, string password, string pageRangeString)
        {
            return mSDK.InsertPage(nInsertAt, pdfFilePath, password, pageRangeString);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportPagesToPDF(string pdfFilePath, string pageRangeString)
        {
            // Takes the same kind of page-range string as InsertPage. The document open in the
            // viewer is left as it is.
            return mSDK.ExportPagesToPDF(pdfFilePath, pageRangeString);
        }

        /// <summary>
        /// count is the number of pages removed, starting at pageIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeletePage(int pageIndex, int count)
        {
            // No page-dependent state of this class is adjusted. PagePoint changes only on the
            // next page-change, draw, zoom or open event.
            return mSDK.DeletePage(pageIndex, count);
        }

        /// <summary>
        /// Starts a new document search. FindNext continues from the last hit, in the direction set
        /// by bSearchDown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool FindFirst(string search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            // Returns only the control's bool, unlike FindPageFirst, which returns a FindResult.
            return mSDK.FindFirst(search_string, bMatchCase, bMatchWholeWord);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool FindNext(bool bSearchDown)
        {
            return mSDK.FindNext(bSearchDown);
        }

        /// <summary>
        /// FindPageFirst searches a single page, and FindPageNext continues the same search.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindPageFirst(int nPageIndex, string search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            // A null FindResult means no hit. The loop in SearchAndHighlightAllTextOnPage relies
            // on this to stop.
            return mSDK.FindPageFirst(nPageIndex, search_string, bMatchCase, bMatchWholeWord);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindPageNext()
        {
            // Continues the page search begun by FindPageFirst. FindClose ends it.
            return mSDK.FindPageNext();
        }

        /// <summary>
        /// Searches a file on disk without opening it in the viewer. FindFileNext continues that
        /// search.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindFileFirst(string file_path, string search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            return mSDK.FindFileFirst(file_path, search_string, bMatchCase, bMatchWholeWord);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindFileFirstEx(string file_path, string password, object search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            // Besides the password, this variant takes search_string as object rather than string.
            // The value is passed through without conversion.
            return mSDK.FindFileFirstEx(file_path, password, search_string, bMatchCase, bMatchWholeWord);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindFileNext()
        {
            return mSDK.FindFileNext();
        }

        /// <summary>
        /// Searches a document held in memory. fileSize gives the buffer length in bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindResult FindMemFileFirst(object buffer, int fileSize, string password, string search_string, bool bMatchCase, bool bMatchWholeWord)
        {
            return mSDK.FindMemFileFirst(buffer, fileSize, password, search_string, bMatchCase, bMatchWholeWord);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FindClose()
        {
            // SearchAndHighlightAllTextOnPage calls this after its loop, so the page search it
            // started does not stay open.
            mSDK.FindClose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToSearchResult(FindResult findresult)
        {
            mSDK.GoToSearchResult(findresult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SearchAndHighlightAllTextOnPage(string searchstring, bool bMatchCase, bool bMatchWholeWord, int PageNo)
        {
            // Every hit on the page is highlighted, the page search being closed at the end.
            for (FindResult result = FindPageFirst(PageNo, searchstring, bMatchCase, bMatchWholeWord); result != null; result = FindPageNext())
            {
                // Each hit is highlighted as soon as it is found, before the next one is
                // requested.
                mSDK.HighlightSearchResult(result);
            }
            // This also runs when FindPageFirst finds nothing and the loop body never executes.
            FindClose();
        }

        /// <summary>
        /// Alpha is passed as a short, separately from the packed fill colour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSearchHighlightFillColor(uint FillColor, short Alpha)
        {
            mSDK.SetSearchHighlightFillColor(FillColor, Alpha);
        }
        #endregion

        #region 使CTRL+左键  可以选中text，CTRL+右键可以进行highlight操作
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetViewRect(float left, float top, float width, float height)
        {
            // The view is given as left, top, width and height, unlike the annotation methods,
            // which take four edges.
            mSDK.SetViewRect(left, top, width, height);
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
                // Read through the dependency property, so bindings and styles can supply the
                // value. Without them it is -20, -10, -20, -20.
                return (Thickness)GetValue(BookMarginProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // WPF calls OnBookMarginChangedCallback only when the new Thickness differs from
                // the old one, so setting an equal value reapplies nothing.
                SetValue(BookMarginProperty, value);
            }
        }

        /// <summary>
        /// Static DependencyProperty callback. It receives the owning Reader as d and the new
        /// Thickness in e.NewValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnBookMarginChangedCallback(object d, DependencyPropertyChangedEventArgs e)
        {
            (d as Reader)?.OnBookMarginChanged((Thickness)e.NewValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBookMarginChanged(Thickness margin)
        {
            // The margin is the control's padding around the pages, which the wrapper's point conversions
            // take off; negative values cut into the gap the control leaves around the book.
            if (mSDK != null)
            {
                // Thickness doubles are truncated toward zero, e.g. -20.7 becomes -20. When mSDK
                // is null nothing is applied here; InternalInitSdk calls this method again once
                // the control exists.
                mSDK.Margin = new Padding((int)margin.Left, (int)margin.Top, (int)margin.Right, (int)margin.Bottom);
                mSDK.SetPageMargin((int)margin.Left, (int)margin.Top, (int)margin.Right, (int)margin.Bottom);
            }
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
                // Returns 0 when no control exists, which cannot be told apart from the first
                // page.
                return InnerGetCurLeftPageIndex();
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
                return mSinglePageHeight;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                mSinglePageHeight = value;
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
                return mSinglePageWidth;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                mSinglePageWidth = value;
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
                // Written only by UpdatePagePoint, which runs on page-change, draw, zoom and open
                // events, so the value is as fresh as the last of those.
                return mPagePoint;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                mPagePoint = value;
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
                return mEnableDragToScroll;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The flag is stored first so that a control created later by InternalInitSdk
                // picks it up. Without a control, the null-conditional call is skipped.
                mEnableDragToScroll = value;
                mSDK?.SetDragToScroll(value);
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
                return mSDK == null ? IntPtr.Zero : mSDK.GetReaderWnd();
            }
        }

        /// <summary>
        /// The delegates live in this Reader, not in the control. Subscribers can therefore attach
        /// before InitPdfSDK, and they stay attached across ResetPdfSDK, firing again from the next
        /// control once InitSDKEvent wires it.
        /// </summary>
        public event OnAnnotLButtonDownHandler OnAnnotLButtonDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnAnnotLButtonDown += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnAnnotLButtonDown -= value;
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
                mOnAnnotLButtonUp += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnAnnotLButtonUp -= value;
            }
        }
        private OnAnnotLButtonUpHandler mOnAnnotLButtonUp;

        public event OnAnnotCreatedHandler OnAnnotCreated 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnAnnotCreated += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnAnnotCreated -= value;
            }
        }
        private OnAnnotCreatedHandler mOnAnnotCreated;

        public event OnAnnotDeletedHandler OnAnnotDeleted 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnAnnotDeleted += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnAnnotDeleted -= value;
            }
        }
        private OnAnnotDeletedHandler mOnAnnotDeleted;

        public event OnAnnotModifiedHandler OnAnnotModified 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnAnnotModified += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnAnnotModified -= value;
            }
        }
        private OnAnnotModifiedHandler mOnAnnotModified;

        public event OnAnnotRButtonDownHandler OnAnnotRButtonDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnAnnotRButtonDown += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnAnnotRButtonDown -= value;
            }
        }
        private OnAnnotRButtonDownHandler mOnAnnotRButtonDown;

        public event OnAnnotLButtonDbClickHandler OnAnnotLButtonDbClick 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnAnnotLButtonDbClick += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnAnnotLButtonDbClick -= value;
            }
        }
        private OnAnnotLButtonDbClickHandler mOnAnnotLButtonDbClick;

        /// <summary>
        /// Raised by MSDK_OnPageChange only after PagePoint has been recomputed.
        /// </summary>
        public event OnPageChangeHandler OnPageChange 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnPageChange += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnPageChange -= value;
            }
        }
        private OnPageChangeHandler mOnPageChange;

        public event OnCurPageIndexChangedHandler OnCurPageIndexChanged 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnCurPageIndexChanged += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnCurPageIndexChanged -= value;
            }
        }
        private OnCurPageIndexChangedHandler mOnCurPageIndexChanged;

        /// <summary>
        /// Passes on the WinForms PreviewKeyDownEventArgs unchanged, unlike OnReaderKeyDown and
        /// OnReaderKeyUp, which carry FoxitKeyboardEventArgs.
        /// </summary>
        public event PreviewKeyDownHandler SDKPreviewKeyDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mSDKPreviewKeyDown += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mSDKPreviewKeyDown -= value;
            }
        }
        private PreviewKeyDownHandler mSDKPreviewKeyDown;

        public event OnClickHandler OnClick 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnClick += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnClick -= value;
            }
        }
        private OnClickHandler mOnClick;

        public event OnDbClickHandler OnDbClick 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnDbClick += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnDbClick -= value;
            }
        }
        private OnDbClickHandler mOnDbClick;

        public event OnRButtonClickHandler OnRButtonClick 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnRButtonClick += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnRButtonClick -= value;
            }
        }
        private OnRButtonClickHandler mOnRButtonClick;

        /// <summary>
        /// Subscribers are called after MSDK_OnErrorOccured has logged the message, and they
        /// receive the control's event object.
        /// </summary>
        public event OnErrorOccuredHandler OnErrorOccured 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnErrorOccured += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnErrorOccured -= value;
            }
        }
        private OnErrorOccuredHandler mOnErrorOccured;

        /// <summary>
        /// Raised after mMousePoint holds the event's screen position. A handler that calls
        /// GetPageMousePoint therefore converts this event's point.
        /// </summary>
        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseMove 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnReaderMouseMove += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderMouseMove -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> mOnReaderMouseMove;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnReaderMouseDown += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderMouseDown -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> mOnReaderMouseDown;

        public event SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> OnReaderMouseUp 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnReaderMouseUp += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderMouseUp -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs> mOnReaderMouseUp;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnReaderTouchDown += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderTouchDown -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> mOnReaderTouchDown;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchUp 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnReaderTouchUp += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderTouchUp -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> mOnReaderTouchUp;

        public event SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> OnReaderTouchMove 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnReaderTouchMove += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderTouchMove -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs> mOnReaderTouchMove;

        public event SELMELIO.Utilities.EventHandler<FoxitDrawEventArgs> OnReaderDraw 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnReaderDraw += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderDraw -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitDrawEventArgs> mOnReaderDraw;

        /// <summary>
        /// Handlers receive the opened file path. They can already read SinglePageWidth,
        /// SinglePageHeight and PagePoint, because MSDK_OnOpenDocument sets these first.
        /// </summary>
        public event SELMELIO.Utilities.EventHandler<string> OnDocumentOpen 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnDocumentOpen += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnDocumentOpen -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<string> mOnDocumentOpen;

        public event SELMELIO.Utilities.EventHandler<string> OnDocumentClose 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnDocumentClose += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnDocumentClose -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<string> mOnDocumentClose;

        /// <summary>
        /// Forwards the control's OnDocumentChange with the same EventArgs object, but with the
        /// Reader as sender.
        /// </summary>
        public event SELMELIO.Utilities.EventHandler<EventArgs> OnDocumentChanaged 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnDocumentChanaged += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnDocumentChanaged -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<EventArgs> mOnDocumentChanaged;

        public event OnTextHyperLinkHandler OnTextHyperLink 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnTextHyperLink += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnTextHyperLink -= value;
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
                mOnFormFieldClick += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnFormFieldClick -= value;
            }
        }

        private OnFormFieldClickHandler mOnFormFieldClick;

        /// <summary>
        /// The doubled "On" is part of the event name subscribers must use. The event is backed by
        /// mOnFormFieldModified.
        /// </summary>
        public event OnFormFieldModifiedHandler OnOnFormFieldModified 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnFormFieldModified += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnFormFieldModified -= value;
            }
        }

        private OnFormFieldModifiedHandler mOnFormFieldModified;

        public event SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> OnReaderKeyDown 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnReaderKeyDown += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderKeyDown -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> mOnReaderKeyDown;

        public event SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs> OnReaderKeyUp 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add 
            {
                mOnReaderKeyUp += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderKeyUp -= value;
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
                mOnReaderTouchZoom += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove 
            {
                mOnReaderTouchZoom -= value;
            }
        }
        private SELMELIO.Utilities.EventHandler<FoxitZoomEventArgs> mOnReaderTouchZoom;

        #region 构造函数
        /// <summary>
        /// The PDF control is not created here; callers must call InitPdfSDK after construction,
        /// once winFormHost exists.
        /// </summary>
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
            // Both flags are stored on every call, including when a control already exists.
            mEnableQuickPage = enablequickpage;
            mStreamReading = streamReading;
            // A second call with a control in place changes nothing visible. ResetPdfSDK must run
            // first for the new flags to take effect.
            if (mSDK == null)
            {
                InternalInitSdk();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetPdfSDK()
        {
            // With no control this returns at once, so repeated calls do nothing further.
            if (mSDK == null)
            {
                return;
            }
            // The host lets go of the control before it is disposed, so winFormHost does not keep
            // a disposed child.
            winFormHost.Child = null;
            mSDK.Dispose();
            // With mSDK null, the next InitPdfSDK builds a new control. Until then, methods that
            // use mSDK without a check throw NullReferenceException.
            mSDK = null;
            mFilePath = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalInitSdk()
        {
            // The registry check only logs a missing class. Creation below is attempted either
            // way.
            CheckAndRegisterSDK();
            try
            {
                // If this constructor throws, mSDK stays null. If a later step throws, mSDK keeps
                // a partly configured control, because the catch does not clear it.
                mSDK = new FoxitPdfReader();
                mSDK.EnableQuickPaging = mEnableQuickPage;
                winFormHost.Child = mSDK;
                InitSDKEvent();
                SetDefaultStyle();
                // Reapplies BookMargin, because a margin set while mSDK was null was skipped by
                // OnBookMarginChanged.
                OnBookMarginChanged(BookMargin);
                mSDK.SetDragToScroll(mEnableDragToScroll);
                // Stream reading selects StreamReadingSinglePage; otherwise the layout is
                // SinglePage. The double-sheet setters can switch it afterwards.
                mSDK.Layout = (int)(mStreamReading ? PageLayout.StreamReadingSinglePage : PageLayout.SinglePage);
            }
            catch (Exception ex)
            {
                // Without the control the reader shows no document; the rest of the window goes on.
                LogHelper.Instance.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSDKToolDisable()
        {
            // Disables the whole hosted control, not a single tool. SetSdkToolsEnable sets Enabled
            // back to true.
            mSDK.Enabled = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSdkToolsEnable()
        {
            mSDK.Enabled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckAndRegisterSDK()
        {
            // The control must be registered under its class id before the host can make it.
            string clsid = "CLSID\\{" + typeof(FoxitPDFSDKClass).GUID.ToString() + "}";
            // Guid.ToString() gives the hyphenated form without braces, so braces are added around
            // it to build the CLSID\{...} subkey name under HKEY_CLASSES_ROOT.
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(clsid))
            {
                // A missing key is only logged. Nothing is registered and no exception is thrown.
                if (key == null)
                {
                    LogHelper.Instance.Error("The PDF control is not registered: " + clsid);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSDKEvent()
        {
            // Runs once per control created by InternalInitSdk, so each control gets one
            // subscription per handler. Every handler forwards to the matching event of this
            // class.
            mSDK.OnDocumentChange += MSDK_OnDocumentChange;
            mSDK.OnAnnotLButtonDown += MSDK_OnAnnotLButtonDown;
            mSDK.OnAnnotLButtonUp += MSDK_OnAnnotLButtonUp;
            mSDK.OnAnnotCreated += MSDK_OnAnnotCreated;
            mSDK.OnAnnotDeleted += MSDK_OnAnnotDeleted;
            mSDK.OnAnnotModified += MSDK_OnAnnotModified;
            mSDK.OnAnnotRButtonDown += MSDK_OnAnnotRButtonDown;
            mSDK.OnAnnotLButtonDbClick += MSDK_OnAnnotLButtonDbClick;
            mSDK.OnPageChange += MSDK_OnPageChange;
            mSDK.OnCurPageIndexChanged += MSDK_OnCurPageIndexChanged;
            mSDK.PreviewKeyDown += MSDK_PreviewKeyDown;
            mSDK.OnClick += MSDK_OnClick;
            mSDK.OnDbClick += MSDK_OnDbClick;
            mSDK.OnRButtonClick += MSDK_OnRButtonClick;
            mSDK.OnErrorOccurred += MSDK_OnErrorOccured;
            mSDK.OnReaderDraw += MSDK_OnReaderDraw;
            mSDK.OnReaderMouseMove += MSDK_OnReaderMouseMove;
            mSDK.OnReaderMouseDown += MSDK_OnReaderMouseDown;
            mSDK.OnReaderMouseUp += MSDK_OnReaderMouseUp;
            mSDK.OnCloseDocument += MSDK_OnCloseDocument;
            mSDK.OnOpenDocument += MSDK_OnOpenDocument;
            mSDK.OnReaderTouchMove += MSDK_OnReaderTouchMove;
            mSDK.OnReaderTouchUp += MSDK_OnReaderTouchUp;
            mSDK.OnReaderTouchDown += MSDK_OnReaderTouchDown;
            mSDK.OnReaderTouchZoom += MSDK_OnReaderTouchZoom;
            mSDK.OnTextHyperLink += MSDK_OnTextHyperLink;
            mSDK.OnZoomChange += MSDK_OnZoomChange;
            mSDK.OnFormFieldClick += MSDK_OnFormFieldClick;
            mSDK.OnFormFieldModified += MSDK_OnFormFieldModified;
            mSDK.OnReaderKeyUp += MSDK_OnReaderKeyUp;
            mSDK.OnReaderKeyDown += MSDK_OnReaderKeyDown;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnDocumentChange(object sender, EventArgs e)
        {
            mOnDocumentChanaged?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotLButtonDown(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotLButtonDownEvent e)
        {
            mOnAnnotLButtonDown?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotLButtonUp(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotLButtonUpEvent e)
        {
            mOnAnnotLButtonUp?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotCreated(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotCreatedEvent e)
        {
            mOnAnnotCreated?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotDeleted(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotDeletedEvent e)
        {
            mOnAnnotDeleted?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotModified(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotModifiedEvent e)
        {
            mOnAnnotModified?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotRButtonDown(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotRButtonDownEvent e)
        {
            mOnAnnotRButtonDown?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnAnnotLButtonDbClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEvent e)
        {
            mOnAnnotLButtonDbClick?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnPageChange(object sender, EventArgs e)
        {
            // PagePoint is recomputed before subscribers run, so they read the origin for the new
            // page.
            UpdatePagePoint();
            mOnPageChange?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnCurPageIndexChanged(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnCurPageIndexChangedEvent e)
        {
            mOnCurPageIndexChanged?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            mSDKPreviewKeyDown?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnClickEvent e)
        {
            mOnClick?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnDbClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnDbClickEvent e)
        {
            mOnDbClick?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnRButtonClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnRButtonClickEvent e)
        {
            mOnRButtonClick?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnErrorOccured(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnErrorOccurredEvent e)
        {
            // The message is logged even when no one subscribes to OnErrorOccured.
            LogHelper.Instance.Error("PDF control: " + e.errorMsg);
            mOnErrorOccured?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderDraw(object sender, FoxitDrawEventArgs e)
        {
            // With this call PagePoint is refreshed on every draw event, as well as on
            // page-change, zoom and open events.
            UpdatePagePoint();
            mOnReaderDraw?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderMouseMove(object sender, FoxitMouseEventArgs e)
        {
            // Screen coordinates from the event are kept. The press handler below records the same
            // values and also sets mIsMouseDown.
            mMouseX = e.ScreenPos.X;
            mMouseY = e.ScreenPos.Y;
            mMousePoint = e.ScreenPos;
            mOnReaderMouseMove?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderMouseDown(object sender, FoxitMouseEventArgs e)
        {
            mIsMouseDown = true;
            mMouseX = e.ScreenPos.X;
            mMouseY = e.ScreenPos.Y;
            mMousePoint = e.ScreenPos;
            mOnReaderMouseDown?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderMouseUp(object sender, FoxitMouseEventArgs e)
        {
            // A release clears the pressed flag and records the point, but leaves mMouseX and
            // mMouseY at the last move or press.
            mIsMouseDown = false;
            mMousePoint = e.ScreenPos;
            mOnReaderMouseUp?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnCloseDocument(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnCloseDocumentEvent e)
        {
            // Only the file path from the control's event object is passed on.
            mOnDocumentClose?.Invoke(this, e.filePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnOpenDocument(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnOpenDocumentEvent e)
        {
            // The page sizes are those of the first page; a textbook's pages share one size.
            SinglePageWidth = (int)GetPageWidth(0);
            // The height truncates like the width, e.g. 841.9 becomes 841. These sizes are not
            // refreshed by page inserts or deletes.
            SinglePageHeight = (int)GetPageHeight(0);
            // PagePoint is set before OnDocumentOpen fires, so handlers see the new document's
            // origin.
            UpdatePagePoint();
            mOnDocumentOpen?.Invoke(this, e.filePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderTouchMove(object sender, FoxitTouchEventArgs e)
        {
            mOnReaderTouchMove?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderTouchUp(object sender, FoxitTouchEventArgs e)
        {
            mOnReaderTouchUp?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderTouchDown(object sender, FoxitTouchEventArgs e)
        {
            mOnReaderTouchDown?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderTouchZoom(object sender, FoxitZoomEventArgs e)
        {
            mOnReaderTouchZoom?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnTextHyperLink(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnTextHyperLinkEvent e)
        {
            mOnTextHyperLink?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnZoomChange(object sender, EventArgs e)
        {
            // Zoom changes where the page corner lands in client pixels, so PagePoint is
            // recomputed before any handler runs.
            UpdatePagePoint();
            // OnZoomChanged is a public delegate field, not an event, so outside code can assign,
            // replace or invoke it directly. It is null-checked here like the event fields.
            OnZoomChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Msdks the on form field click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AxIxlaNia._DFoxitPDFSDKEvents_OnFormFieldClickEvent"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnFormFieldClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnFormFieldClickEvent e)
        {
            mOnFormFieldClick?.Invoke(this, e);
        }

        /// <summary>
        /// Msdks the on form field modified.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AxIxlaNia._DFoxitPDFSDKEvents_OnFormFieldModifiedEvent"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnFormFieldModified(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnFormFieldModifiedEvent e)
        {
            mOnFormFieldModified?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderKeyUp(object sender, FoxitKeyboardEventArgs e)
        {
            mOnReaderKeyUp?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnReaderKeyDown(object sender, FoxitKeyboardEventArgs e)
        {
            mOnReaderKeyDown?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh()
        {
            mSDK.CtlRefresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHandTool()
        {
            // Every tool setter below differs only in the tool-name string it hands to SetCurTool.
            SetCurTool("Hand Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetImageTool()
        {
            SetCurTool("Image Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNoteTool()
        {
            SetCurTool("Note Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCreateTool()
        {
            SetCurTool("Select Text Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRubberTool()
        {
            SetCurTool("Rubber Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPencilTool()
        {
            SetCurTool("Pencil Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLineTool()
        {
            SetCurTool("Line Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSquigglyTool()
        {
            SetCurTool("Squiggly Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRectangleTool()
        {
            SetCurTool("Rectangle Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEllipseTool()
        {
            SetCurTool("Ellipse Tool");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentLanguage(short language)
        {
            // This overload takes a short language code. The string overload below loads a
            // language file instead.
            mSDK.SetCurrentLanguage(language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentLanguage(string languagePath)
        {
            mSDK.SetLanguageFile(languagePath);
        }

        /// <summary>
        /// toolName selects the tool by name. GetCurTool returns the name of the active tool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurTool(string toolName)
        {
            mSDK.SetCurrentTool(toolName);
        }

        /// <summary>
        /// The margin applies to the form host, separate from BookMargin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPdfFormHostMargin(Thickness thickness)
        {
            winFormHost.Margin = thickness;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCurTool()
        {
            return mSDK.GetCurrentTool();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAnnotDefaultProperties(string strPro)
        {
            // strPro is handed to the control unchanged; its format is whatever the control
            // accepts.
            mSDK.SetAnnotDefaultProperties(strPro);
        }

        /// <summary>
        /// The result tells the caller whether the cursor image at imagePath was applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangePencilToolCursor(string imagePath)
        {
            // A missing file returns false at once, without calling the control.
            return System.IO.File.Exists(imagePath) && mSDK.SetPencilToolCursor(imagePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetZoom(int zoomLevel)
        {
            // ZoomAuto is equivalent to SetZoom(0).
            mSDK.ZoomLevel = zoomLevel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ZoomAuto()
        {
            // Level 0 fits the page to the window.
            mSDK.ZoomLevel = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetZoomLevel()
        {
            return mSDK.ZoomLevel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPDFFocus()
        {
            // Focus goes to the hosted WinForms control inside winFormHost, not to the WPF Reader
            // itself.
            mSDK.Focus();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDoubleSheet()
        {
            // True for both double-sheet layouts, stream reading or not. False for both
            // single-page layouts and any other value.
            return mSDK.Layout == (int)PageLayout.DoubleSheet || mSDK.Layout == (int)PageLayout.StreamReadingDoubleSheet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDoubleSheet()
        {
            // Sets the plain double-sheet layout even when the control was created for stream
            // reading. SetStreamReadingDoubleSheet is the stream variant.
            mSDK.Layout = (int)PageLayout.DoubleSheet;
        }

        /// <summary>
        /// This is the layout setter used when the SDK was started with streamReading set in
        /// InitPdfSDK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStreamReadingDoubleSheet()
        {
            mSDK.Layout = (int)PageLayout.StreamReadingDoubleSheet;
        }

        /// <summary>
        /// The method name is spelled "Singe" and must stay so for existing callers. The same holds
        /// for SetStreamReadingSingeSheet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSingeSheet()
        {
            mSDK.Layout = (int)PageLayout.SinglePage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStreamReadingSingeSheet()
        {
            mSDK.Layout = (int)PageLayout.StreamReadingSinglePage;
        }

        /// <summary>
        /// The page point comes from the position recorded by the mouse events, not from the
        /// current cursor query.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPageMousePoint(out PointF point, out int pageIndex)
        {
            // The outputs start as empty and -1, so a failed conversion leaves them in a known
            // state.
            point = PointF.Empty;
            pageIndex = -1;
            float x = 0f, y = 0f;
            // Both a false result and a negative page index count as failure. In either case point
            // stays PointF.Empty.
            if (!ConvertClientCoordToPageCoord(mMousePoint, ref pageIndex, ref x, ref y) || pageIndex < 0)
            {
                return false;
            }
            point = new PointF(x, y);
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
            pageIndex = -1;
            float pageX = 0f, pageY = 0f;
            // The doubles are truncated to ints, e.g. 100.9 becomes 100, and made relative to the
            // viewer by PointToClient before conversion.
            if (!ConvertClientCoordToPageCoord(PointToClient(new System.Drawing.Point((int)x, (int)y)), ref pageIndex, ref pageX, ref pageY))
            {
                // On failure the result is PointF.Empty, that is (0, 0).
                return PointF.Empty;
            }
            return new PointF(pageX, pageY);
        }

        /// <summary>
        /// Uses System.Drawing points, in pixels, unlike WPF's device-independent units.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Drawing.Point PointToClient(System.Drawing.Point pointScreen)
        {
            return mSDK.PointToClient(pointScreen);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Drawing.Point PointToScreen(System.Drawing.Point pointClient)
        {
            return mSDK.PointToScreen(pointClient);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Drawing.Point PointToScreenEx(System.Drawing.Point pClient)
        {
            return mSDK.PointToScreenEx(pClient);
        }

        /// <summary>
        /// The client point is relative to the ActiveX viewer, not to the WPF control. The page
        /// index and page X and Y are written back through ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConvertClientCoordToPageCoord(System.Drawing.Point pointPdfActiveX, ref int pageIndex, ref float pPageX, ref float pPageY)
        {
            return mSDK.ConvertClientCoordToPageCoord(pointPdfActiveX.X, pointPdfActiveX.Y, ref pageIndex, ref pPageX, ref pPageY);
        }

        /// <summary>
        /// The Ex variant passes page index and coordinates as ref object. Callers must box their
        /// values beforehand and unbox the results, because the types are not checked at compile
        /// time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConvertClientCoordToPageCoordEx(System.Drawing.Point pointPdfActiveX, ref object pageIndex, ref object pPageX, ref object pPageY)
        {
            return mSDK.ConvertClientCoordToPageCoordEx(pointPdfActiveX.X, pointPdfActiveX.Y, ref pageIndex, ref pPageX, ref pPageY);
        }

        /// <summary>
        /// There are two overloads with the same result: one takes the page position as an integer
        /// System.Drawing.Point, the other as float X and Y. The client coordinates come back
        /// through the ref ints.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConvertPageCoordToClientCoord(int nPageIndex, System.Drawing.Point pointPage, ref int pnClientX, ref int pnClientY)
        {
            // The integer page coordinates widen to float, e.g. (10, 20) becomes (10f, 20f), and
            // go to the float overload below.
            return ConvertPageCoordToClientCoord(nPageIndex, pointPage.X, pointPage.Y, ref pnClientX, ref pnClientY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConvertPageCoordToClientCoord(int pageIndex, float pageX, float pageY, ref int pnClientX, ref int pnClientY)
        {
            return mSDK.ConvertPageCoordToClientCoord(pageIndex, pageX, pageY, ref pnClientX, ref pnClientY);
        }

        /// <summary>
        /// The rectangle is returned as floats in page units for the given page index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Drawing.RectangleF GetPageRectangle(int pageIndex)
        {
            float width = GetPageWidth(pageIndex);
            float height = GetPageHeight(pageIndex);
            // Example: a 612 by 792 page gives (0, 0, 612, 792). A zero or negative width or
            // height gives RectangleF.Empty.
            return width > 0f && height > 0f ? new RectangleF(0f, 0f, width, height) : RectangleF.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPDFPageCount()
        {
            return mSDK.PageCount;
        }

        /// <summary>
        /// Returns the current page index. The method name is spelled this way and must stay so for
        /// existing callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetCurPageIndnex()
        {
            // Unlike CurLeftPage, this reads mSDK without a null check, so with no control it
            // throws instead of returning 0.
            return mSDK.CurPage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToPrevPage()
        {
            mSDK.GoToPrevPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToNextPage()
        {
            mSDK.GoToNextPage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToPage(int nIndex)
        {
            mSDK.GoToPage(nIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetPageWidth(int nPageIndex)
        {
            // AddRecLink, GetPageRectangle, UpdatePagePoint, MSDK_OnOpenDocument and
            // ExportPdfToPng all read page sizes through this method and GetPageHeight.
            return mSDK.GetPageWidth(nPageIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetPageHeight(int nPageIndex)
        {
            return mSDK.GetPageHeight(nPageIndex);
        }

        /// <summary>
        /// argb packs alpha, red, green and blue into one int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDisplayBackgroundColor(int argb)
        {
            // The cast keeps all 32 bits in the default unchecked context. For example, -1 arrives
            // as 0xFFFFFFFF.
            mSDK.BackgroundColor = (uint)argb;
        }

        /// <summary>
        /// factor scales the exported image. At the default 1.0 the output matches the current
        /// size, and at 2.0 each side is doubled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ExportCurViewToPng(string imgDir, float factor = 1.0f)
        {
            // The view is taken from the screen as shown, scaled by factor.
            System.Drawing.Rectangle rect = GetPdfGetReaderRect();
            // An empty or negative-size viewer rectangle returns null without writing a file.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return null;
            }
            // The "N" format gives 32 hex digits without hyphens, so repeated calls write separate
            // files in imgDir.
            string path = System.IO.Path.Combine(imgDir, Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap view = new Bitmap(rect.Width, rect.Height))
            {
                using (Graphics g = Graphics.FromImage(view))
                {
                    // CopyFromScreen copies whatever is on screen inside the rectangle, including
                    // any window that covers the viewer.
                    g.CopyFromScreen(rect.Location, System.Drawing.Point.Empty, rect.Size);
                }
                // Example: an 800 by 600 view at factor 0.5 becomes 400 by 300. Math.Max keeps
                // each side at 1 or more when the truncated product falls to 0.
                using (Bitmap scaled = new Bitmap(view, Math.Max(1, (int)(rect.Width * factor)), Math.Max(1, (int)(rect.Height * factor))))
                {
                    scaled.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            // The path is returned only after the PNG has been saved and both bitmaps have been
            // disposed.
            return path;
        }

        /// <summary>
        /// factor scales the exported page image in the same way as ExportCurViewToPng.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ExportPdfToPng(int pageIndex, string imgPath, float factor = 1.0f)
        {
            // imgPath is a folder; the page is written there under a new name, at its page size times factor.
            string path = System.IO.Path.Combine(imgPath, Guid.NewGuid().ToString("N") + ".png");
            // Example: a 612 by 792 page at factor 1.5 is rendered at 918 by 1188 pixels. The
            // source is GetFilePath(), the path last given to OpenFile.
            ConvertPDFPageToImage(GetFilePath(), pageIndex, path, (int)(GetPageWidth(pageIndex) * factor), (int)(GetPageHeight(pageIndex) * factor));
            // The path is returned without checking that a file was written. ExportPdfToFlipPng
            // performs that check.
            return path;
        }

        /// <summary>
        /// This is the flip variant of ExportPdfToPng, with the same factor scaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ExportPdfToFlipPng(int pageIndex, string imgPath, float factor = 1.0f)
        {
            string path = ExportPdfToPng(pageIndex, imgPath, factor);
            // When the render produced no file, the unwritten path is returned unchanged.
            if (!System.IO.File.Exists(path))
            {
                return path;
            }
            string flipPath = System.IO.Path.Combine(imgPath, Guid.NewGuid().ToString("N") + ".png");
            // The bitmap is disposed before File.Delete below, because GDI+ keeps the source file
            // locked while a Bitmap loaded from it is alive.
            using (Bitmap page = new Bitmap(path))
            {
                // RotateNoneFlipX mirrors the image left to right without rotating it.
                page.RotateFlip(RotateFlipType.RotateNoneFlipX);
                page.Save(flipPath, System.Drawing.Imaging.ImageFormat.Png);
            }
            // The unflipped intermediate file is removed, so only the mirrored copy remains.
            System.IO.File.Delete(path);
            return flipPath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PerfReaderDraw()
        {
            mSDK.PerfReaderDraw();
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
            mSDK.GoToPagePos(pageIndex, pageX, pageY);
        }

        /// <summary>
        /// The top-left corner of the page at the Reader's top-left, in client pixels.
        /// </summary>
        private void UpdatePagePoint()
        {
            int x = 0, y = 0;
            int page = CurLeftPage;
            // mSDK is checked before GetPageHeight, which would throw without a control. The page
            // point (0, height) is the top-left corner because page y grows upward, e.g. (0, 792)
            // on a 792-high page.
            if (mSDK != null && ConvertPageCoordToClientCoord(page, 0f, GetPageHeight(page), ref x, ref y))
            {
                // When the conversion fails, PagePoint keeps its earlier value.
                PagePoint = new System.Drawing.Point(x, y);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int InnerGetCurLeftPageIndex()
        {
            return mSDK == null ? 0 : mSDK.CurPage;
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
            // Null before any OpenFile and after OpenBuffer or ResetPdfSDK.
            return mFilePath;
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
            System.Drawing.Rectangle rect = mSDK.GetReaderRect();
            // Only the corner moves into screen coordinates; width and height stay as the control
            // reports them. ExportCurViewToPng captures the screen inside this rectangle.
            rect.Location = mSDK.PointToScreen(rect.Location);
            return rect;
        }

        /// <summary>
        /// Get the selected text.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSelectedText()
        {
            return mSDK.GetSelectedText();
        }

        /// <summary>
        /// boxName names which page box to read for the given page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoxRectangle GetPageBoxRectangle(int nPageIndex, string boxName)
        {
            return mSDK.GetPageBoxRectangle(nPageIndex, boxName);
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
            return mSDK.SetCapture();
        }

        /// <summary>
        /// 释放鼠标
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReleaseCapture()
        {
            return mSDK.ReleaseCapture();
        }
        #endregion
    }
}
