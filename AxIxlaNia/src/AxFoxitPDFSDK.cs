using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// ActiveX host of the PDF control. Its members hand on to the control's interface; the control's
    /// events come in through the IxlaNia event provider (raw arguments) and go out here as
    /// sender/argument events, a ref argument going back to the control with what the handlers left in
    /// its argument object.
    /// </summary>
    [DesignTimeVisible(true)]
    [DefaultEvent("OnOpenDocument")]
    public class AxFoxitPDFSDK : AxHost
    {
        /// <summary>
        /// Set only in AttachInterfaces. Null until the host has created the control, so members go
        /// through Ocx rather than this field.
        /// </summary>
        private _DFoxitPDFSDK ocx;

        /// <summary>
        /// The control's events while the sink is connected, null before and after.
        /// </summary>
        protected _DFoxitPDFSDKEvents_Event observer;

        /// <summary>
        /// Each event is raised from a forwarding lambda in CreateSink with this host as sender.
        /// Nothing fires while the sink is disconnected.
        /// </summary>
        public event _DFoxitPDFSDKEvents_OnDoGoToRActionEventHandler OnDoGoToRAction;
        public event _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEventHandler OnDrawCtrlBackground;
        public event _DFoxitPDFSDKEvents_OnDrawLineAnnotEventHandler OnDrawLineAnnot;
        public event _DFoxitPDFSDKEvents_OnErrorOccurredEventHandler OnErrorOccurred;
        public event _DFoxitPDFSDKEvents_OnExcuteMenuItemEventHandler OnExcuteMenuItem;
        public event _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEventHandler OnFetchAsyncFileData;
        public event _DFoxitPDFSDKEvents_OnFilePathInvalidateEventHandler OnFilePathInvalidate;
        public event _DFoxitPDFSDKEvents_OnFormFieldClickEventHandler OnFormFieldClick;
        public event _DFoxitPDFSDKEvents_OnFormFieldKeyDownEventHandler OnFormFieldKeyDown;
        public event _DFoxitPDFSDKEvents_OnFormFieldKeyUpEventHandler OnFormFieldKeyUp;
        public event _DFoxitPDFSDKEvents_OnFormFieldKillFocusEventHandler OnFormFieldKillFocus;
        public event _DFoxitPDFSDKEvents_OnFormFieldModifiedEventHandler OnFormFieldModified;
        public event _DFoxitPDFSDKEvents_OnGetIconFilePathEventHandler OnGetIconFilePath;
        public event _DFoxitPDFSDKEvents_OnHScrollEventHandler OnHScroll;
        public event _DFoxitPDFSDKEvents_OnHyperLinkEventHandler OnHyperLink;
        /// <summary>
        /// 'new' hides the inherited Control member of the same name. Inside this class and
        /// subclasses the name now means this event, so the base member is reached only through
        /// base.
        /// </summary>
        public new event _DFoxitPDFSDKEvents_OnKeyDownEventHandler OnKeyDown;
        public new event _DFoxitPDFSDKEvents_OnKeyUpEventHandler OnKeyUp;
        public event _DFoxitPDFSDKEvents_OnKillFocusEventHandler OnKillFocus;
        public new event _DFoxitPDFSDKEvents_OnMouseDownEventHandler OnMouseDown;
        public new event _DFoxitPDFSDKEvents_OnMouseMoveEventHandler OnMouseMove;
        public new event _DFoxitPDFSDKEvents_OnMouseUpEventHandler OnMouseUp;
        public new event _DFoxitPDFSDKEvents_OnMouseWheelEventHandler OnMouseWheel;
        public event _DFoxitPDFSDKEvents_OnOpenDocumentEventHandler OnOpenDocument;
        public event _DFoxitPDFSDKEvents_OnOpenFileEventHandler OnOpenFile;
        public event _DFoxitPDFSDKEvents_OnOpenPasswordEventHandler OnOpenPassword;
        public event _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEventHandler OnPagesContextMenuIndex;
        public event _DFoxitPDFSDKEvents_OnRButtonClickEventHandler OnRButtonClick;
        public event _DFoxitPDFSDKEvents_OnRButtonClickExEventHandler OnRButtonClickEx;
        public event _DFoxitPDFSDKEvents_OnSearchProgressEventHandler OnSearchProgress;
        public event _DFoxitPDFSDKEvents_OnSetFocusEventHandler OnSetFocus;
        public event _DFoxitPDFSDKEvents_OnSetSignatureInfoEventHandler OnSetSignatureInfo;
        public event _DFoxitPDFSDKEvents_OnShowSavePromptEventHandler OnShowSavePrompt;
        public event _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEventHandler OnShowSignaturePropertyDialog;
        public event _DFoxitPDFSDKEvents_OnSigContextMenuIndexEventHandler OnSigContextMenuIndex;
        public event _DFoxitPDFSDKEvents_OnSigningEventHandler OnSigning;
        public event _DFoxitPDFSDKEvents_OnTextHyperLinkEventHandler OnTextHyperLink;
        public event _DFoxitPDFSDKEvents_OnUploadFinishEventHandler OnUploadFinish;
        public event _DFoxitPDFSDKEvents_OnVScrollEventHandler OnVScroll;
        public event _DFoxitPDFSDKEvents_OnVerifyingEventHandler OnVerifying;
        public event _DFoxitPDFSDKEvents_AfterDrawEventHandler AfterDraw;
        public event _DFoxitPDFSDKEvents_OnAnnotCreatedEventHandler OnAnnotCreated;
        public event _DFoxitPDFSDKEvents_OnAnnotDeletedEventHandler OnAnnotDeleted;
        public event _DFoxitPDFSDKEvents_OnAnnotModifiedEventHandler OnAnnotModified;
        public event _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEventHandler OnAnnotLButtonDbClick;
        public event _DFoxitPDFSDKEvents_OnAnnotLButtonDownEventHandler OnAnnotLButtonDown;
        public event _DFoxitPDFSDKEvents_OnAnnotLButtonUpEventHandler OnAnnotLButtonUp;
        public event _DFoxitPDFSDKEvents_OnAnnotRButtonDownEventHandler OnAnnotRButtonDown;
        /// <summary>
        /// Hides the inherited Control member named OnClick in the same way as the key and mouse
        /// events above.
        /// </summary>
        public new event _DFoxitPDFSDKEvents_OnClickEventHandler OnClick;
        public event _DFoxitPDFSDKEvents_OnCloseDocumentEventHandler OnCloseDocument;
        public event _DFoxitPDFSDKEvents_OnCurPageIndexChangedEventHandler OnCurPageIndexChanged;
        public event _DFoxitPDFSDKEvents_OnDbClickEventHandler OnDbClick;
        /// <summary>
        /// The control passes no arguments for these three, so they use plain EventHandler with
        /// EventArgs.Empty.
        /// </summary>
        public event EventHandler OnZoomChange;
        public event EventHandler OnPageChange;
        public event EventHandler OnDocumentChange;

        /// <summary>
        /// AxHost takes the class id as a string and creates that COM class when the handle is
        /// made.
        /// </summary>
        public AxFoxitPDFSDK() : base(typeof(FoxitPDFSDKClass).GUID.ToString())
        {
        }

        /// <summary>
        /// The page last seen at the top of the view; the wrapper refreshes it on scroll.
        /// </summary>
        public int VisiblePageIndex { get; set; }

        /// <summary>
        /// Reads through Ocx, so it throws the same exception as every forwarding member before the
        /// control is attached.
        /// </summary>
        protected ApplicationView m_ApplicationView => Ocx.ApplicationView;

        /// <summary>
        /// Gives InvalidActiveXStateException instead of a NullReferenceException when the control
        /// is not attached, both before the handle exists and after release.
        /// </summary>
        private _DFoxitPDFSDK Ocx => ocx ?? throw new InvalidActiveXStateException("Ocx", ActiveXInvokeKind.MethodInvoke);

        /// <summary>
        /// AxHost calls this once the control exists. The cast throws InvalidCastException if the
        /// object lacks the interface.
        /// </summary>
        protected override void AttachInterfaces()
        {
            ocx = (_DFoxitPDFSDK)GetOcx();
        }

        /// <summary>
        /// AxHost calls this after AttachInterfaces, so ocx is set here. Subscribers hang on this
        /// class's events, not on the provider, so they survive a detach and re-create. Each
        /// reconnect builds a new provider and rewires it.
        /// </summary>
        protected override void CreateSink()
        {
            observer = new _DFoxitPDFSDKEvents_EventProvider(ocx);
            observer.OnDoGoToRAction += (p0, p1) => OnDoGoToRAction?.Invoke(this, new _DFoxitPDFSDKEvents_OnDoGoToRActionEvent(p0, p1));
            observer.OnDrawCtrlBackground += (p0, p1, p2, p3, p4) => OnDrawCtrlBackground?.Invoke(this, new _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEvent(p0, p1, p2, p3, p4));
            observer.OnDrawLineAnnot += (p0, p1, p2, p3, p4, p5, p6, p7) => OnDrawLineAnnot?.Invoke(this, new _DFoxitPDFSDKEvents_OnDrawLineAnnotEvent(p0, p1, p2, p3, p4, p5, p6, p7));
            observer.OnErrorOccurred += (p0) => OnErrorOccurred?.Invoke(this, new _DFoxitPDFSDKEvents_OnErrorOccurredEvent(p0));
            // Handlers share one argument object in subscription order, and the value the last one
            // leaves goes back through the ref. With no subscribers the constructor's copy of the
            // incoming value is returned unchanged, so the control's own default stands.
            observer.OnExcuteMenuItem += (string p0, ref bool p1) => { var e = new _DFoxitPDFSDKEvents_OnExcuteMenuItemEvent(p0, p1); OnExcuteMenuItem?.Invoke(this, e); p1 = e.bDefault; };
            observer.OnFetchAsyncFileData += (p0, p1, p2) => OnFetchAsyncFileData?.Invoke(this, new _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEvent(p0, p1, p2));
            observer.OnFilePathInvalidate += (p0) => OnFilePathInvalidate?.Invoke(this, new _DFoxitPDFSDKEvents_OnFilePathInvalidateEvent(p0));
            observer.OnFormFieldClick += (p0) => OnFormFieldClick?.Invoke(this, new _DFoxitPDFSDKEvents_OnFormFieldClickEvent(p0));
            observer.OnFormFieldKeyDown += (PDFFormField p0, ref int p1) => { var e = new _DFoxitPDFSDKEvents_OnFormFieldKeyDownEvent(p0, p1); OnFormFieldKeyDown?.Invoke(this, e); p1 = e.keyCode; };
            observer.OnFormFieldKeyUp += (PDFFormField p0, ref int p1) => { var e = new _DFoxitPDFSDKEvents_OnFormFieldKeyUpEvent(p0, p1); OnFormFieldKeyUp?.Invoke(this, e); p1 = e.keyCode; };
            observer.OnFormFieldKillFocus += (p0) => OnFormFieldKillFocus?.Invoke(this, new _DFoxitPDFSDKEvents_OnFormFieldKillFocusEvent(p0));
            observer.OnFormFieldModified += (p0) => OnFormFieldModified?.Invoke(this, new _DFoxitPDFSDKEvents_OnFormFieldModifiedEvent(p0));
            // The path is both input and output: handlers see the control's value and may replace
            // it.
            observer.OnGetIconFilePath += (ref string p0) => { var e = new _DFoxitPDFSDKEvents_OnGetIconFilePathEvent(p0); OnGetIconFilePath?.Invoke(this, e); p0 = e.iconFilePath; };
            observer.OnHScroll += (p0, p1) => OnHScroll?.Invoke(this, new _DFoxitPDFSDKEvents_OnHScrollEvent(p0, p1));
            // cancel starts as the value the control passed in, so the event is not cancelled
            // unless that value or a handler says so.
            observer.OnHyperLink += (string p0, string p1, Link_Dest p2, ref bool p3) => { var e = new _DFoxitPDFSDKEvents_OnHyperLinkEvent(p0, p1, p2, p3); OnHyperLink?.Invoke(this, e); p3 = e.cancel; };
            observer.OnKeyDown += (p0, p1, p2, p3) => OnKeyDown?.Invoke(this, new _DFoxitPDFSDKEvents_OnKeyDownEvent(p0, p1, p2, p3));
            observer.OnKeyUp += (p0, p1, p2, p3) => OnKeyUp?.Invoke(this, new _DFoxitPDFSDKEvents_OnKeyUpEvent(p0, p1, p2, p3));
            observer.OnKillFocus += (p0) => OnKillFocus?.Invoke(this, new _DFoxitPDFSDKEvents_OnKillFocusEvent(p0));
            observer.OnMouseDown += (p0, p1, p2) => OnMouseDown?.Invoke(this, new _DFoxitPDFSDKEvents_OnMouseDownEvent(p0, p1, p2));
            observer.OnMouseMove += (p0, p1, p2) => OnMouseMove?.Invoke(this, new _DFoxitPDFSDKEvents_OnMouseMoveEvent(p0, p1, p2));
            observer.OnMouseUp += (p0, p1, p2) => OnMouseUp?.Invoke(this, new _DFoxitPDFSDKEvents_OnMouseUpEvent(p0, p1, p2));
            observer.OnMouseWheel += (p0, p1, p2, p3) => OnMouseWheel?.Invoke(this, new _DFoxitPDFSDKEvents_OnMouseWheelEvent(p0, p1, p2, p3));
            observer.OnOpenDocument += (p0) => OnOpenDocument?.Invoke(this, new _DFoxitPDFSDKEvents_OnOpenDocumentEvent(p0));
            observer.OnOpenFile += (p0) => OnOpenFile?.Invoke(this, new _DFoxitPDFSDKEvents_OnOpenFileEvent(p0));
            // Two values go back: password and cancel. Both are copied after every handler has
            // run, so a later handler overrides an earlier one.
            observer.OnOpenPassword += (ref string p0, ref bool p1) => { var e = new _DFoxitPDFSDKEvents_OnOpenPasswordEvent(p0, p1); OnOpenPassword?.Invoke(this, e); p0 = e.password; p1 = e.cancel; };
            // pageIndexes is an object and is handed back as whatever object the handlers left,
            // which may be a different one.
            observer.OnPagesContextMenuIndex += (short p0, ref object p1) => { var e = new _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEvent(p0, p1); OnPagesContextMenuIndex?.Invoke(this, e); p1 = e.pageIndexes; };
            observer.OnRButtonClick += (p0, p1, p2) => OnRButtonClick?.Invoke(this, new _DFoxitPDFSDKEvents_OnRButtonClickEvent(p0, p1, p2));
            observer.OnRButtonClickEx += (int p0, int p1, int p2, ref bool p3) => { var e = new _DFoxitPDFSDKEvents_OnRButtonClickExEvent(p0, p1, p2, p3); OnRButtonClickEx?.Invoke(this, e); p3 = e.bDefault; };
            observer.OnSearchProgress += (p0, p1) => OnSearchProgress?.Invoke(this, new _DFoxitPDFSDKEvents_OnSearchProgressEvent(p0, p1));
            observer.OnSetFocus += (p0) => OnSetFocus?.Invoke(this, new _DFoxitPDFSDKEvents_OnSetFocusEvent(p0));
            observer.OnSetSignatureInfo += (p0) => OnSetSignatureInfo?.Invoke(this, new _DFoxitPDFSDKEvents_OnSetSignatureInfoEvent(p0));
            // Both show and response are written back, in that order, after the handlers return.
            observer.OnShowSavePrompt += (ref bool p0, ref short p1) => { var e = new _DFoxitPDFSDKEvents_OnShowSavePromptEvent(p0, p1); OnShowSavePrompt?.Invoke(this, e); p0 = e.show; p1 = e.response; };
            observer.OnShowSignaturePropertyDialog += (PDFSignatureField p0, ref bool p1) => { var e = new _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEvent(p0, p1); OnShowSignaturePropertyDialog?.Invoke(this, e); p1 = e.bDefault; };
            observer.OnSigContextMenuIndex += (p0, p1) => OnSigContextMenuIndex?.Invoke(this, new _DFoxitPDFSDKEvents_OnSigContextMenuIndexEvent(p0, p1));
            observer.OnSigning += (p0) => OnSigning?.Invoke(this, new _DFoxitPDFSDKEvents_OnSigningEvent(p0));
            observer.OnTextHyperLink += (string p0, ref bool p1) => { var e = new _DFoxitPDFSDKEvents_OnTextHyperLinkEvent(p0, p1); OnTextHyperLink?.Invoke(this, e); p1 = e.cancel; };
            observer.OnUploadFinish += (p0) => OnUploadFinish?.Invoke(this, new _DFoxitPDFSDKEvents_OnUploadFinishEvent(p0));
            observer.OnVScroll += (p0, p1) => OnVScroll?.Invoke(this, new _DFoxitPDFSDKEvents_OnVScrollEvent(p0, p1));
            observer.OnVerifying += (p0) => OnVerifying?.Invoke(this, new _DFoxitPDFSDKEvents_OnVerifyingEvent(p0));
            observer.AfterDraw += (p0) => AfterDraw?.Invoke(this, new _DFoxitPDFSDKEvents_AfterDrawEvent(p0));
            observer.OnAnnotCreated += (p0, p1) => OnAnnotCreated?.Invoke(this, new _DFoxitPDFSDKEvents_OnAnnotCreatedEvent(p0, p1));
            observer.OnAnnotDeleted += (p0, p1) => OnAnnotDeleted?.Invoke(this, new _DFoxitPDFSDKEvents_OnAnnotDeletedEvent(p0, p1));
            observer.OnAnnotModified += (p0, p1) => OnAnnotModified?.Invoke(this, new _DFoxitPDFSDKEvents_OnAnnotModifiedEvent(p0, p1));
            observer.OnAnnotLButtonDbClick += (PDFAnnot p0, float p1, float p2, ref bool p3) => { var e = new _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEvent(p0, p1, p2, p3); OnAnnotLButtonDbClick?.Invoke(this, e); p3 = e.bDefault; };
            observer.OnAnnotLButtonDown += (PDFAnnot p0, float p1, float p2, ref bool p3) => { var e = new _DFoxitPDFSDKEvents_OnAnnotLButtonDownEvent(p0, p1, p2, p3); OnAnnotLButtonDown?.Invoke(this, e); p3 = e.bDefault; };
            observer.OnAnnotLButtonUp += (PDFAnnot p0, float p1, float p2, ref bool p3) => { var e = new _DFoxitPDFSDKEvents_OnAnnotLButtonUpEvent(p0, p1, p2, p3); OnAnnotLButtonUp?.Invoke(this, e); p3 = e.bDefault; };
            observer.OnAnnotRButtonDown += (PDFAnnot p0, float p1, float p2, ref bool p3) => { var e = new _DFoxitPDFSDKEvents_OnAnnotRButtonDownEvent(p0, p1, p2, p3); OnAnnotRButtonDown?.Invoke(this, e); p3 = e.bDefault; };
            // Same write-back rule as the other ref events; the x, y and page values are not sent
            // back.
            observer.OnClick += (int p0, int p1, int p2, ref bool p3) => { var e = new _DFoxitPDFSDKEvents_OnClickEvent(p0, p1, p2, p3); OnClick?.Invoke(this, e); p3 = e.bDefault; };
            observer.OnCloseDocument += (p0) => OnCloseDocument?.Invoke(this, new _DFoxitPDFSDKEvents_OnCloseDocumentEvent(p0));
            observer.OnCurPageIndexChanged += (p0, p1) => OnCurPageIndexChanged?.Invoke(this, new _DFoxitPDFSDKEvents_OnCurPageIndexChangedEvent(p0, p1));
            observer.OnDbClick += (p0, p1, p2) => OnDbClick?.Invoke(this, new _DFoxitPDFSDKEvents_OnDbClickEvent(p0, p1, p2));
            // These three carry no data from the control, so the same EventArgs.Empty instance is
            // used every time.
            observer.OnZoomChange += () => OnZoomChange?.Invoke(this, EventArgs.Empty);
            observer.OnPageChange += () => OnPageChange?.Invoke(this, EventArgs.Empty);
            observer.OnDocumentChange += () => OnDocumentChange?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Disposing the provider, when it supports IDisposable, drops its connection to the
        /// control's events. Clearing the field keeps the rule that observer is null while
        /// disconnected.
        /// </summary>
        protected override void DetachSink()
        {
            (observer as IDisposable)?.Dispose();
            observer = null;
        }

        /// <summary>
        /// Read-only values are fetched from the control on every access and not cached here.
        /// </summary>
        public int PageCount => Ocx.PageCount;

        public int CurPage => Ocx.CurPage;

        /// <summary>
        /// The setters pass values straight through without range checks; the control decides what
        /// it accepts.
        /// </summary>
        public int ZoomLevel
        {
            get { return Ocx.ZoomLevel; }
            set { Ocx.ZoomLevel = value; }
        }

        /// <summary>
        /// 'new' hides Control's Layout event. Subscribing to the WinForms layout event now needs a
        /// cast to Control.
        /// </summary>
        public new int Layout
        {
            get { return Ocx.Layout; }
            set { Ocx.Layout = value; }
        }

        public int Rotation
        {
            get { return Ocx.Rotation; }
            set { Ocx.Rotation = value; }
        }

        public int DocumentType => Ocx.DocumentType;

        public int HCurPos => Ocx.HCurPos;

        public int VCurPos => Ocx.VCurPos;

        /// <summary>
        /// The colour is kept as the control's packed uint and not converted to
        /// System.Drawing.Color.
        /// </summary>
        public uint BackgroundColor
        {
            get { return Ocx.BackgroundColor; }
            set { Ocx.BackgroundColor = value; }
        }

        public bool ShowCaret
        {
            get { return Ocx.ShowCaret; }
            set { Ocx.ShowCaret = value; }
        }

        public bool HoverAnnots
        {
            get { return Ocx.HoverAnnots; }
            set { Ocx.HoverAnnots = value; }
        }

        /// <summary>
        /// Same value as the protected m_ApplicationView, exposed publicly.
        /// </summary>
        public ApplicationView ApplicationView => Ocx.ApplicationView;

        /// <summary>
        /// Success or failure is reported only by the returned bool; no exception is raised here
        /// for a failed open.
        /// </summary>
        public bool OpenFile(string filePath, string password) => Ocx.OpenFile(filePath, password);

        /// <summary>
        /// size is passed as given and is not taken from buffer here.
        /// </summary>
        public bool OpenBuffer(object buffer, int size, string password) => Ocx.OpenBuffer(buffer, size, password);

        public void CloseFile() => Ocx.CloseFile();

        public void CancelLoadDocument() => Ocx.CancelLoadDocument();

        public void Save() => Ocx.Save();

        public void SaveAs(string filePath) => Ocx.SaveAs(filePath);

        public bool SetUserPassword(string password) => Ocx.SetUserPassword(password);

        public bool SetOwnerPassword(string password) => Ocx.SetOwnerPassword(password);

        public bool InsertNewPage(int pageIndex, int pageWidth, int pageHeight) => Ocx.InsertNewPage(pageIndex, pageWidth, pageHeight);

        public bool InsertPage(int insertAt, string pdfFilePath, string password, string pageRange) => Ocx.InsertPage(insertAt, pdfFilePath, password, pageRange);

        public bool ExportPagesToPDF(string pdfFilePath, string pageRange) => Ocx.ExportPagesToPDF(pdfFilePath, pageRange);

        public bool DeletePage(int pageIndex, int count) => Ocx.DeletePage(pageIndex, count);

        public bool ConvertPDFPageToImage(string pdfFile, int pageIndex, string imageFilePath, int imageWidth, int imageHeight) => Ocx.ConvertPDFPageToImage(pdfFile, pageIndex, imageFilePath, imageWidth, imageHeight);

        public bool FindFirst(string searchString, bool matchCase, bool matchWholeWord) => Ocx.FindFirst(searchString, matchCase, matchWholeWord);

        public bool FindNext(bool searchDown) => Ocx.FindNext(searchDown);

        public FindResult FindPageFirst(int pageIndex, string searchString, bool matchCase, bool matchWholeWord) => Ocx.FindPageFirst(pageIndex, searchString, matchCase, matchWholeWord);

        public FindResult FindPageNext() => Ocx.FindPageNext();

        public FindResult FindFileFirst(string filePath, string searchString, bool matchCase, bool matchWholeWord) => Ocx.FindFileFirst(filePath, searchString, matchCase, matchWholeWord);

        public FindResult FindFileFirstEx(string filePath, string password, object searchString, bool matchCase, bool matchWholeWord) => Ocx.FindFileFirstEx(filePath, password, searchString, matchCase, matchWholeWord);

        public FindResult FindFileNext() => Ocx.FindFileNext();

        public FindResult FindMemFileFirst(object buffer, int fileSize, string password, string searchString, bool matchCase, bool matchWholeWord) => Ocx.FindMemFileFirst(buffer, fileSize, password, searchString, matchCase, matchWholeWord);

        public void FindClose() => Ocx.FindClose();

        public void GoToSearchResult(FindResult findResult) => Ocx.GoToSearchResult(findResult);

        public void HighlightSearchResult(FindResult findResult) => Ocx.HighlightSearchResult(findResult);

        public void SetSearchHighlightFillColor(uint fillColor, short alpha) => Ocx.SetSearchHighlightFillColor(fillColor, alpha);

        public PDFPageAnnots GetPageAnnots(int pageIndex) => Ocx.GetPageAnnots(pageIndex);

        public IPDFForm GetCurrentForm() => Ocx.GetCurrentForm();

        public bool ImportAnnotsFromFDFFile(string fdfFilePath) => Ocx.ImportAnnotsFromFDFFile(fdfFilePath);

        public bool ImportAnnotsFromFDFFileEx(int pageIndex, string fdfFilePath) => Ocx.ImportAnnotsFromFDFFileEx(pageIndex, fdfFilePath);

        public bool ExportAnnotsToFDFFile(string fdfFilePath) => Ocx.ExportAnnotsToFDFFile(fdfFilePath);

        public bool ExportAnnotsToFDFFileEx(int pageIndex, string fdfFilePath) => Ocx.ExportAnnotsToFDFFileEx(pageIndex, fdfFilePath);

        public void FDFSetApRefAnnotDrawFlags(bool enable, int flags) => Ocx.FDFSetApRefAnnotDrawFlags(enable, flags);

        public void SetDrawAnnots(bool drawAnnots) => Ocx.SetDrawAnnots(drawAnnots);

        public void SetAnnotDefaultProperties(string properties) => Ocx.SetAnnotDefaultProperties(properties);

        public bool SetPencilToolCursor(string imagePath) => Ocx.SetPencilToolCursor(imagePath);

        public void SetCurrentTool(string toolName) => Ocx.SetCurrentTool(toolName);

        public string GetCurrentTool() => Ocx.GetCurrentTool();

        public void SetCurrentLanguage(short language) => Ocx.SetCurrentLanguage(language);

        public void SetLanguageFile(string languagePath) => Ocx.SetLanguageFile(languagePath);

        public void SetViewRect(float left, float top, float width, float height) => Ocx.SetViewRect(left, top, width, height);

        public void SetPageMargin(int left, int top, int right, int bottom) => Ocx.SetPageMargin(left, top, right, bottom);

        public void SetDragToScroll(bool enable) => Ocx.SetDragToScroll(enable);

        public void GoToPage(int pageIndex) => Ocx.GoToPage(pageIndex);

        public void GoToPrevPage() => Ocx.GoToPrevPage();

        public void GoToNextPage() => Ocx.GoToNextPage();

        public void GoToPagePos(int pageIndex, float pageX, float pageY) => Ocx.GoToPagePos(pageIndex, pageX, pageY);

        public float GetPageWidth(int pageIndex) => Ocx.GetPageWidth(pageIndex);

        public float GetPageHeight(int pageIndex) => Ocx.GetPageHeight(pageIndex);

        public BoxRectangle GetPageBoxRectangle(int pageIndex, string boxName) => Ocx.GetPageBoxRectangle(pageIndex, boxName);

        public string GetSelectedText() => Ocx.GetSelectedText();

        /// <summary>
        /// Named CtlRefresh because Refresh() on this host is Control.Refresh, which repaints the
        /// host window instead of calling the control.
        /// </summary>
        public void CtlRefresh() => Ocx.Refresh();

        /// <summary>
        /// The ref outputs are filled by the control; read them only when the call returns true.
        /// </summary>
        public bool ConvertClientCoordToPageCoord(int clientX, int clientY, ref int pageIndex, ref float pageX, ref float pageY) => Ocx.ConvertClientCoordToPageCoord(clientX, clientY, ref pageIndex, ref pageX, ref pageY);

        /// <summary>
        /// Same conversion with object-typed ref outputs, for callers that need variants.
        /// </summary>
        public bool ConvertClientCoordToPageCoordEx(int clientX, int clientY, ref object pageIndex, ref object pageX, ref object pageY) => Ocx.ConvertClientCoordToPageCoordEx(clientX, clientY, ref pageIndex, ref pageX, ref pageY);

        public bool ConvertPageCoordToClientCoord(int pageIndex, float pageX, float pageY, ref int clientX, ref int clientY) => Ocx.ConvertPageCoordToClientCoord(pageIndex, pageX, pageY, ref clientX, ref clientY);

        public int PXYtoFPDFPage(int x, int y) => Ocx.PXYtoFPDFPage(x, y);

        public int FPDFPageTofxPointX(int x) => Ocx.FPDFPageTofxPointX(x);

        public int FPDFPageTofxPointY(int y) => Ocx.FPDFPageTofxPointY(y);

        public float FPDFPageTofxSizeX(float x) => Ocx.FPDFPageTofxSizeX(x);

        public float FPDFPageTofxSizeY(float y) => Ocx.FPDFPageTofxSizeY(y);

        /// <summary>
        /// Asks the control each time, unlike the VisiblePageIndex property.
        /// </summary>
        public int GetVisiblePageIndex() => Ocx.GetVisiblePageIndex();

        /// <summary>
        /// Conversion done by the control, not Control.PointToScreen.
        /// </summary>
        public Point PointToScreenLocation(Point point) => Ocx.PointToScreenLocation(point);

        public PDFPage Page(int pageIndex) => Ocx.Page(pageIndex);

        public void SetCurrentDevice(string device) => Ocx.SetCurrentDevice(device);

        /// <summary>
        /// The handle comes back as an int, exactly as the control returns it.
        /// </summary>
        public int GetDC() => Ocx.GetDC();
    }
}
