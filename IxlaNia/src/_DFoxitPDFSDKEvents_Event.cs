namespace IxlaNia
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The control's events as .NET events; the provider behind it advises one sink a subscription.
    /// </summary>
    [ComEventInterface(typeof(_DFoxitPDFSDKEvents), typeof(_DFoxitPDFSDKEvents_EventProvider))]
    [ComVisible(false)]
    public interface _DFoxitPDFSDKEvents_Event
    {
        /// <summary>
        /// Each event uses the handler type named after it and mirrors the same-named method of
        /// _DFoxitPDFSDKEvents. A signature change has to be made in the delegate, the interface,
        /// this event and the provider. Subscriptions are carried out by
        /// _DFoxitPDFSDKEvents_EventProvider, which ComEventInterface names beside the source
        /// interface.
        /// </summary>
        event _DFoxitPDFSDKEvents_OnMouseDownEventHandler OnMouseDown;
        event _DFoxitPDFSDKEvents_OnMouseMoveEventHandler OnMouseMove;
        event _DFoxitPDFSDKEvents_OnMouseUpEventHandler OnMouseUp;
        event _DFoxitPDFSDKEvents_OnAnnotResizingEventHandler OnAnnotResizing;
        event _DFoxitPDFSDKEvents_OnDrawLineAnnotEventHandler OnDrawLineAnnot;
        event _DFoxitPDFSDKEvents_OnGetIconFilePathEventHandler OnGetIconFilePath;
        event _DFoxitPDFSDKEvents_OnBeforeAnnotDeletedEventHandler OnBeforeAnnotDeleted;
        event _DFoxitPDFSDKEvents_OnFormFieldModifiedEventHandler OnFormFieldModified;
        event _DFoxitPDFSDKEvents_OnFormFieldKillFocusEventHandler OnFormFieldKillFocus;
        event _DFoxitPDFSDKEvents_OnMouseWheelEventHandler OnMouseWheel;
        event _DFoxitPDFSDKEvents_OnVScrollEventHandler OnVScroll;
        event _DFoxitPDFSDKEvents_OnHScrollEventHandler OnHScroll;
        event _DFoxitPDFSDKEvents_OnAnnotReplyModifiedEventHandler OnAnnotReplyModified;
        event _DFoxitPDFSDKEvents_OnAnnotLButtonDownEventHandler OnAnnotLButtonDown;
        event _DFoxitPDFSDKEvents_OnAnnotPosChangedEventHandler OnAnnotPosChanged;
        event _DFoxitPDFSDKEvents_OnAnnotLButtonUpEventHandler OnAnnotLButtonUp;
        event _DFoxitPDFSDKEvents_OnAnnotRButtonDownEventHandler OnAnnotRButtonDown;
        event _DFoxitPDFSDKEvents_OnAnnotRButtonUpEventHandler OnAnnotRButtonUp;
        event _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEventHandler OnAnnotLButtonDbClick;
        event _DFoxitPDFSDKEvents_OnAnnotMovingEventHandler OnAnnotMoving;
        event _DFoxitPDFSDKEvents_OnAnnotMouseEnterEventHandler OnAnnotMouseEnter;
        event _DFoxitPDFSDKEvents_OnAnnotMouseExitEventHandler OnAnnotMouseExit;
        event _DFoxitPDFSDKEvents_OnSetSignatureInfoEventHandler OnSetSignatureInfo;
        event _DFoxitPDFSDKEvents_OnSigningEventHandler OnSigning;
        event _DFoxitPDFSDKEvents_OnVerifyingEventHandler OnVerifying;
        event _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEventHandler OnShowSignaturePropertyDialog;
        /// <summary>
        /// Names without the On prefix, such as CreateImpression, CustomFileGetSize and
        /// FormFieldError, still match their interface methods exactly.
        /// </summary>
        event _DFoxitPDFSDKEvents_CreateImpressionEventHandler CreateImpression;
        event _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEventHandler OnFetchAsyncFileData;
        event _DFoxitPDFSDKEvents_OnCurPageIndexChangedEventHandler OnCurPageIndexChanged;
        event _DFoxitPDFSDKEvents_OnSigContextMenuIndexEventHandler OnSigContextMenuIndex;
        event _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEventHandler OnPagesContextMenuIndex;
        event _DFoxitPDFSDKEvents_OnBookmarkContextMenuIndexEventHandler OnBookmarkContextMenuIndex;
        event _DFoxitPDFSDKEvents_OnFormFieldClickEventHandler OnFormFieldClick;
        event _DFoxitPDFSDKEvents_OnFormFieldKeyDownEventHandler OnFormFieldKeyDown;
        event _DFoxitPDFSDKEvents_OnFormFieldKeyUpEventHandler OnFormFieldKeyUp;
        event _DFoxitPDFSDKEvents_OnSetFocusEventHandler OnSetFocus;
        event _DFoxitPDFSDKEvents_OnKillFocusEventHandler OnKillFocus;
        event _DFoxitPDFSDKEvents_OnDbClickExEventHandler OnDbClickEx;
        event _DFoxitPDFSDKEvents_OnRButtonClickExEventHandler OnRButtonClickEx;
        event _DFoxitPDFSDKEvents_OnDoGoToEActionEventHandler OnDoGoToEAction;
        event _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEventHandler OnDrawCtrlBackground;
        event _DFoxitPDFSDKEvents_OnCriticalErrorEventHandler OnCriticalError;
        event _DFoxitPDFSDKEvents_OnKeyDownEventHandler OnKeyDown;
        event _DFoxitPDFSDKEvents_OnKeyUpEventHandler OnKeyUp;
        /// <summary>
        /// BeforeDraw and AfterDraw keep the method names of the source interface as they stand, so
        /// renaming either breaks the pairing with _DFoxitPDFSDKEvents.
        /// </summary>
        event _DFoxitPDFSDKEvents_BeforeDrawEventHandler BeforeDraw;
        event _DFoxitPDFSDKEvents_AfterDrawEventHandler AfterDraw;
        event _DFoxitPDFSDKEvents_OnZoomChangeEventHandler OnZoomChange;
        event _DFoxitPDFSDKEvents_OnPageChangeEventHandler OnPageChange;
        event _DFoxitPDFSDKEvents_OnOpenPasswordEventHandler OnOpenPassword;
        event _DFoxitPDFSDKEvents_OnHyperLinkEventHandler OnHyperLink;
        event _DFoxitPDFSDKEvents_OnSearchProgressEventHandler OnSearchProgress;
        event _DFoxitPDFSDKEvents_OnOpenDocumentEventHandler OnOpenDocument;
        event _DFoxitPDFSDKEvents_CustomFileGetSizeEventHandler CustomFileGetSize;
        event _DFoxitPDFSDKEvents_CustomFileGetBlockEventHandler CustomFileGetBlock;
        event _DFoxitPDFSDKEvents_OnContextMenuIndexEventHandler OnContextMenuIndex;
        event _DFoxitPDFSDKEvents_OnDocumentChangeEventHandler OnDocumentChange;
        event _DFoxitPDFSDKEvents_OnClickEventHandler OnClick;
        event _DFoxitPDFSDKEvents_OnDbClickEventHandler OnDbClick;
        event _DFoxitPDFSDKEvents_OnRButtonClickEventHandler OnRButtonClick;
        event _DFoxitPDFSDKEvents_OnCloseDocumentEventHandler OnCloseDocument;
        event _DFoxitPDFSDKEvents_OnOpenFileEventHandler OnOpenFile;
        event _DFoxitPDFSDKEvents_OnDownLoadFinishEventHandler OnDownLoadFinish;
        event _DFoxitPDFSDKEvents_FormFieldErrorEventHandler FormFieldError;
        event _DFoxitPDFSDKEvents_OnFilePathInvalidateEventHandler OnFilePathInvalidate;
        event _DFoxitPDFSDKEvents_OnShowSavePromptEventHandler OnShowSavePrompt;
        event _DFoxitPDFSDKEvents_OnErrorOccurredEventHandler OnErrorOccurred;
        event _DFoxitPDFSDKEvents_OnUploadFinishEventHandler OnUploadFinish;
        event _DFoxitPDFSDKEvents_OnTextHyperLinkEventHandler OnTextHyperLink;
        event _DFoxitPDFSDKEvents_OnAddMenuItemActionEventHandler OnAddMenuItemAction;
        event _DFoxitPDFSDKEvents_OnExcuteMenuItemEventHandler OnExcuteMenuItem;
        event _DFoxitPDFSDKEvents_OnDoGoToRActionEventHandler OnDoGoToRAction;
        event _DFoxitPDFSDKEvents_OnAnnotCreatedEventHandler OnAnnotCreated;
        event _DFoxitPDFSDKEvents_OnAnnotDeletedEventHandler OnAnnotDeleted;
        event _DFoxitPDFSDKEvents_OnAnnotModifiedEventHandler OnAnnotModified;
        event _DFoxitPDFSDKEvents_OnAnnotReplyCreatedEventHandler OnAnnotReplyCreated;
        event _DFoxitPDFSDKEvents_OnAnnotReplyDeletedEventHandler OnAnnotReplyDeleted;
    }
}
