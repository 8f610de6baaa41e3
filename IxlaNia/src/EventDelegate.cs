namespace IxlaNia
{
    #region delegate

    /// <summary>
    /// One delegate a control event, with the raw arguments of _DFoxitPDFSDKEvents; a ref argument is
    /// handed back to the control after the handler returns.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnMouseDownEventHandler(short a, int b, int c);

    /// <summary>
    /// Each parameter list mirrors the same-named method in _DFoxitPDFSDKEvents, in type and order.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnMouseMoveEventHandler(short a, int b, int c);

    public delegate void _DFoxitPDFSDKEvents_OnMouseUpEventHandler(short a, int b, int c);

    /// <summary>
    /// b is by ref, so the handler's value for it is what goes back to the control.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnAnnotResizingEventHandler(PDFAnnot a, ref bool b);

    public delegate void _DFoxitPDFSDKEvents_OnDrawLineAnnotEventHandler(float a, float b, float c, float d, int e, float f, int g, float h);

    /// <summary>
    /// The string is by ref, so a handler may replace it outright rather than only read it.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnGetIconFilePathEventHandler(ref string a);

    public delegate void _DFoxitPDFSDKEvents_OnBeforeAnnotDeletedEventHandler(int a, int b);

    public delegate void _DFoxitPDFSDKEvents_OnFormFieldModifiedEventHandler(PDFFormField a);

    public delegate void _DFoxitPDFSDKEvents_OnFormFieldKillFocusEventHandler(PDFFormField a);

    public delegate void _DFoxitPDFSDKEvents_OnMouseWheelEventHandler(short a, short b, int c, int d);

    public delegate void _DFoxitPDFSDKEvents_OnVScrollEventHandler(short a, int b);

    public delegate void _DFoxitPDFSDKEvents_OnHScrollEventHandler(short a, int b);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotReplyModifiedEventHandler(int a, int b, string c);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotLButtonDownEventHandler(PDFAnnot a, float b, float c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotPosChangedEventHandler(PDFAnnot a, float b, float c);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotLButtonUpEventHandler(PDFAnnot a, float b, float c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotRButtonDownEventHandler(PDFAnnot a, float b, float c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotRButtonUpEventHandler(PDFAnnot a, float b, float c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEventHandler(PDFAnnot a, float b, float c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotMovingEventHandler(PDFAnnot a, float b, float c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotMouseEnterEventHandler(PDFAnnot a);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotMouseExitEventHandler(PDFAnnot a);

    public delegate void _DFoxitPDFSDKEvents_OnSetSignatureInfoEventHandler(PDFSignatureField a);

    public delegate void _DFoxitPDFSDKEvents_OnSigningEventHandler(PDFSignatureField a);

    public delegate void _DFoxitPDFSDKEvents_OnVerifyingEventHandler(PDFSignatureField a);

    public delegate void _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEventHandler(PDFSignatureField a, ref bool b);

    public delegate void _DFoxitPDFSDKEvents_CreateImpressionEventHandler(int a);

    public delegate void _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEventHandler(int a, int b, int c);

    public delegate void _DFoxitPDFSDKEvents_OnCurPageIndexChangedEventHandler(int a, int b);

    /// <summary>
    /// b is by value here, unlike OnPagesContextMenuIndex, so assigning to it has no effect outside
    /// the handler.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnSigContextMenuIndexEventHandler(short a, object b);

    /// <summary>
    /// b is by ref, so an object the handler assigns is what goes back to the control.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEventHandler(short a, ref object b);

    public delegate void _DFoxitPDFSDKEvents_OnBookmarkContextMenuIndexEventHandler(short a);

    public delegate void _DFoxitPDFSDKEvents_OnFormFieldClickEventHandler(PDFFormField a);

    /// <summary>
    /// b is by ref here and in OnFormFieldKeyUp, so the handler may change the int that goes back.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnFormFieldKeyDownEventHandler(PDFFormField a, ref int b);

    public delegate void _DFoxitPDFSDKEvents_OnFormFieldKeyUpEventHandler(PDFFormField a, ref int b);

    public delegate void _DFoxitPDFSDKEvents_OnSetFocusEventHandler(int a);

    public delegate void _DFoxitPDFSDKEvents_OnKillFocusEventHandler(int a);

    /// <summary>
    /// Unlike OnDbClick, this variant adds ref bool d for the handler to set.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnDbClickExEventHandler(int a, int b, int c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnRButtonClickExEventHandler(int a, int b, int c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnDoGoToEActionEventHandler(string a, Link_Dest b);

    public delegate void _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEventHandler(int a, int b, int c, int d, int e);

    public delegate void _DFoxitPDFSDKEvents_OnCriticalErrorEventHandler(string a, short b);

    public delegate void _DFoxitPDFSDKEvents_OnKeyDownEventHandler(short a, bool b, bool c, bool d);

    public delegate void _DFoxitPDFSDKEvents_OnKeyUpEventHandler(short a, bool b, bool c, bool d);

    public delegate void _DFoxitPDFSDKEvents_BeforeDrawEventHandler(int a);

    public delegate void _DFoxitPDFSDKEvents_AfterDrawEventHandler(int a);

    public delegate void _DFoxitPDFSDKEvents_OnZoomChangeEventHandler();

    public delegate void _DFoxitPDFSDKEvents_OnPageChangeEventHandler();

    /// <summary>
    /// Both arguments are by ref, and the handler may set either or both.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnOpenPasswordEventHandler(ref string a, ref bool b);

    public delegate void _DFoxitPDFSDKEvents_OnHyperLinkEventHandler(string a, string b, Link_Dest c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnSearchProgressEventHandler(int a, int b);

    public delegate void _DFoxitPDFSDKEvents_OnOpenDocumentEventHandler(string a);

    /// <summary>
    /// a is by ref, so the handler supplies the value here rather than reading one.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_CustomFileGetSizeEventHandler(ref int a);

    public delegate void _DFoxitPDFSDKEvents_CustomFileGetBlockEventHandler(int a, int b, int c);

    public delegate void _DFoxitPDFSDKEvents_OnContextMenuIndexEventHandler(short a);

    public delegate void _DFoxitPDFSDKEvents_OnDocumentChangeEventHandler();

    /// <summary>
    /// OnClick carries ref bool d, while OnDbClick and OnRButtonClick have no ref argument.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnClickEventHandler(int a, int b, int c, ref bool d);

    public delegate void _DFoxitPDFSDKEvents_OnDbClickEventHandler(int a, int b, int c);

    public delegate void _DFoxitPDFSDKEvents_OnRButtonClickEventHandler(int a, int b, int c);

    public delegate void _DFoxitPDFSDKEvents_OnCloseDocumentEventHandler(string a);

    public delegate void _DFoxitPDFSDKEvents_OnOpenFileEventHandler(short a);

    public delegate void _DFoxitPDFSDKEvents_OnDownLoadFinishEventHandler();

    public delegate void _DFoxitPDFSDKEvents_FormFieldErrorEventHandler(int a);

    public delegate void _DFoxitPDFSDKEvents_OnFilePathInvalidateEventHandler(string a);

    /// <summary>
    /// Both a and b are by ref, and each may be set by the handler.
    /// </summary>
    public delegate void _DFoxitPDFSDKEvents_OnShowSavePromptEventHandler(ref bool a, ref short b);

    public delegate void _DFoxitPDFSDKEvents_OnErrorOccurredEventHandler(string a);

    public delegate void _DFoxitPDFSDKEvents_OnUploadFinishEventHandler(short a);

    public delegate void _DFoxitPDFSDKEvents_OnTextHyperLinkEventHandler(string a, ref bool b);

    public delegate void _DFoxitPDFSDKEvents_OnAddMenuItemActionEventHandler(ref string a);

    public delegate void _DFoxitPDFSDKEvents_OnExcuteMenuItemEventHandler(string a, ref bool b);

    public delegate void _DFoxitPDFSDKEvents_OnDoGoToRActionEventHandler(string a, Link_Dest b);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotCreatedEventHandler(int a, int b);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotDeletedEventHandler(int a, int b);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotModifiedEventHandler(int a, int b);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotReplyCreatedEventHandler(int a, int b, string c);

    public delegate void _DFoxitPDFSDKEvents_OnAnnotReplyDeletedEventHandler(int a, int b, string c);

    #endregion
}
