namespace IxlaNia
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The control's event interface: one method a control event, called by the control on each sink
    /// that its connection point advised.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _DFoxitPDFSDKEvents
    {
        /// <summary>
        /// The GUID of this interface is the IID the provider passes to FindConnectionPoint. It has
        /// to equal the IID of the control's source interface, or the first subscription fails at
        /// the lookup.
        /// </summary>
        void OnMouseDown(short a, int b, int c);
        void OnMouseMove(short a, int b, int c);
        void OnMouseUp(short a, int b, int c);
        /// <summary>
        /// Parameters declared ref are passed by reference, so whatever the sink leaves in them is
        /// what the control reads after the call returns.
        /// </summary>
        void OnAnnotResizing(PDFAnnot a, ref bool b);
        void OnDrawLineAnnot(float a, float b, float c, float d, int e, float f, int g, float h);
        void OnGetIconFilePath(ref string a);
        void OnBeforeAnnotDeleted(int a, int b);
        void OnFormFieldModified(PDFFormField a);
        void OnFormFieldKillFocus(PDFFormField a);
        void OnMouseWheel(short a, short b, int c, int d);
        void OnVScroll(short a, int b);
        void OnHScroll(short a, int b);
        void OnAnnotReplyModified(int a, int b, string c);
        void OnAnnotLButtonDown(PDFAnnot a, float b, float c, ref bool d);
        void OnAnnotPosChanged(PDFAnnot a, float b, float c);
        void OnAnnotLButtonUp(PDFAnnot a, float b, float c, ref bool d);
        void OnAnnotRButtonDown(PDFAnnot a, float b, float c, ref bool d);
        void OnAnnotRButtonUp(PDFAnnot a, float b, float c, ref bool d);
        void OnAnnotLButtonDbClick(PDFAnnot a, float b, float c, ref bool d);
        void OnAnnotMoving(PDFAnnot a, float b, float c, ref bool d);
        void OnAnnotMouseEnter(PDFAnnot a);
        void OnAnnotMouseExit(PDFAnnot a);
        void OnSetSignatureInfo(PDFSignatureField a);
        void OnSigning(PDFSignatureField a);
        void OnVerifying(PDFSignatureField a);
        void OnShowSignaturePropertyDialog(PDFSignatureField a, ref bool b);
        void CreateImpression(int a);
        void OnFetchAsyncFileData(int a, int b, int c);
        void OnCurPageIndexChanged(int a, int b);
        /// <summary>
        /// b is by value here but by ref in OnPagesContextMenuIndex, so an assignment to it here
        /// stays with the sink.
        /// </summary>
        void OnSigContextMenuIndex(short a, object b);
        void OnPagesContextMenuIndex(short a, ref object b);
        void OnBookmarkContextMenuIndex(short a);
        void OnFormFieldClick(PDFFormField a);
        void OnFormFieldKeyDown(PDFFormField a, ref int b);
        void OnFormFieldKeyUp(PDFFormField a, ref int b);
        void OnSetFocus(int a);
        void OnKillFocus(int a);
        void OnDbClickEx(int a, int b, int c, ref bool d);
        void OnRButtonClickEx(int a, int b, int c, ref bool d);
        void OnDoGoToEAction(string a, Link_Dest b);
        void OnDrawCtrlBackground(int a, int b, int c, int d, int e);
        void OnCriticalError(string a, short b);
        void OnKeyDown(short a, bool b, bool c, bool d);
        void OnKeyUp(short a, bool b, bool c, bool d);
        void BeforeDraw(int a);
        void AfterDraw(int a);
        void OnZoomChange();
        void OnPageChange();
        void OnOpenPassword(ref string a, ref bool b);
        void OnHyperLink(string a, string b, Link_Dest c, ref bool d);
        void OnSearchProgress(int a, int b);
        void OnOpenDocument(string a);
        void CustomFileGetSize(ref int a);
        void CustomFileGetBlock(int a, int b, int c);
        void OnContextMenuIndex(short a);
        void OnDocumentChange();
        void OnClick(int a, int b, int c, ref bool d);
        void OnDbClick(int a, int b, int c);
        void OnRButtonClick(int a, int b, int c);
        void OnCloseDocument(string a);
        void OnOpenFile(short a);
        void OnDownLoadFinish();
        void FormFieldError(int a);
        void OnFilePathInvalidate(string a);
        void OnShowSavePrompt(ref bool a, ref short b);
        void OnErrorOccurred(string a);
        void OnUploadFinish(short a);
        void OnTextHyperLink(string a, ref bool b);
        void OnAddMenuItemAction(ref string a);
        void OnExcuteMenuItem(string a, ref bool b);
        void OnDoGoToRAction(string a, Link_Dest b);
        void OnAnnotCreated(int a, int b);
        void OnAnnotDeleted(int a, int b);
        void OnAnnotModified(int a, int b);
        void OnAnnotReplyCreated(int a, int b, string c);
        void OnAnnotReplyDeleted(int a, int b, string c);
    }
}
