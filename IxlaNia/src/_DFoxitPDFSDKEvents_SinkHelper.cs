/*
 * Passes each call made on the event interface it implements on to a matching public delegate
 * field. There is one field for each interface method. Outside code assigns the fields it cares
 * about and leaves the rest null. Each method reads only its own field, returns at once if that
 * field is null, and otherwise calls it with the same arguments in the same order. By-reference
 * arguments reach the handler by reference, so a handler's writes come back to the caller of the
 * method. The integer cookie field is only set to zero here and is otherwise left to outside code.
 */
namespace IxlaNia
{
  using System.Runtime.InteropServices;
  
  /// <summary>
  /// Marked hidden for type library browsers, and ClassInterfaceType.None stops a class interface
  /// from being generated. COM clients therefore reach an instance only through the event interface
  /// it implements.
  /// </summary>
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  [ClassInterface(ClassInterfaceType.None)]
  public sealed class _DFoxitPDFSDKEvents_SinkHelper : _DFoxitPDFSDKEvents
  {
    /// <summary>
    /// Each public field holds the handler for the method of the same event name below, and null
    /// means that event is dropped. Assigning with = replaces any earlier handler. Using +=
    /// combines handlers into one multicast delegate that the method calls in order.
    /// </summary>
    public _DFoxitPDFSDKEvents_OnMouseDownEventHandler m_OnMouseDownDelegate;
    
    public _DFoxitPDFSDKEvents_OnMouseMoveEventHandler m_OnMouseMoveDelegate;
    
    public _DFoxitPDFSDKEvents_OnMouseUpEventHandler m_OnMouseUpDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotResizingEventHandler m_OnAnnotResizingDelegate;
    
    public _DFoxitPDFSDKEvents_OnDrawLineAnnotEventHandler m_OnDrawLineAnnotDelegate;
    
    public _DFoxitPDFSDKEvents_OnGetIconFilePathEventHandler m_OnGetIconFilePathDelegate;
    
    public _DFoxitPDFSDKEvents_OnBeforeAnnotDeletedEventHandler m_OnBeforeAnnotDeletedDelegate;
    
    public _DFoxitPDFSDKEvents_OnFormFieldModifiedEventHandler m_OnFormFieldModifiedDelegate;
    
    public _DFoxitPDFSDKEvents_OnFormFieldKillFocusEventHandler m_OnFormFieldKillFocusDelegate;
    
    public _DFoxitPDFSDKEvents_OnMouseWheelEventHandler m_OnMouseWheelDelegate;
    
    public _DFoxitPDFSDKEvents_OnVScrollEventHandler m_OnVScrollDelegate;
    
    public _DFoxitPDFSDKEvents_OnHScrollEventHandler m_OnHScrollDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotReplyModifiedEventHandler m_OnAnnotReplyModifiedDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotLButtonDownEventHandler m_OnAnnotLButtonDownDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotPosChangedEventHandler m_OnAnnotPosChangedDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotLButtonUpEventHandler m_OnAnnotLButtonUpDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotRButtonDownEventHandler m_OnAnnotRButtonDownDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotRButtonUpEventHandler m_OnAnnotRButtonUpDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEventHandler m_OnAnnotLButtonDbClickDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotMovingEventHandler m_OnAnnotMovingDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotMouseEnterEventHandler m_OnAnnotMouseEnterDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotMouseExitEventHandler m_OnAnnotMouseExitDelegate;
    
    public _DFoxitPDFSDKEvents_OnSetSignatureInfoEventHandler m_OnSetSignatureInfoDelegate;
    
    public _DFoxitPDFSDKEvents_OnSigningEventHandler m_OnSigningDelegate;
    
    public _DFoxitPDFSDKEvents_OnVerifyingEventHandler m_OnVerifyingDelegate;
    
    public _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEventHandler m_OnShowSignaturePropertyDialogDelegate;
    
    public _DFoxitPDFSDKEvents_CreateImpressionEventHandler m_CreateImpressionDelegate;
    
    public _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEventHandler m_OnFetchAsyncFileDataDelegate;
    
    public _DFoxitPDFSDKEvents_OnCurPageIndexChangedEventHandler m_OnCurPageIndexChangedDelegate;
    
    public _DFoxitPDFSDKEvents_OnSigContextMenuIndexEventHandler m_OnSigContextMenuIndexDelegate;
    
    public _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEventHandler m_OnPagesContextMenuIndexDelegate;
    
    public _DFoxitPDFSDKEvents_OnBookmarkContextMenuIndexEventHandler m_OnBookmarkContextMenuIndexDelegate;
    
    public _DFoxitPDFSDKEvents_OnFormFieldClickEventHandler m_OnFormFieldClickDelegate;
    
    public _DFoxitPDFSDKEvents_OnFormFieldKeyDownEventHandler m_OnFormFieldKeyDownDelegate;
    
    public _DFoxitPDFSDKEvents_OnFormFieldKeyUpEventHandler m_OnFormFieldKeyUpDelegate;
    
    public _DFoxitPDFSDKEvents_OnSetFocusEventHandler m_OnSetFocusDelegate;
    
    public _DFoxitPDFSDKEvents_OnKillFocusEventHandler m_OnKillFocusDelegate;
    
    public _DFoxitPDFSDKEvents_OnDbClickExEventHandler m_OnDbClickExDelegate;
    
    public _DFoxitPDFSDKEvents_OnRButtonClickExEventHandler m_OnRButtonClickExDelegate;
    
    public _DFoxitPDFSDKEvents_OnDoGoToEActionEventHandler m_OnDoGoToEActionDelegate;
    
    public _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEventHandler m_OnDrawCtrlBackgroundDelegate;
    
    public _DFoxitPDFSDKEvents_OnCriticalErrorEventHandler m_OnCriticalErrorDelegate;
    
    public _DFoxitPDFSDKEvents_OnKeyDownEventHandler m_OnKeyDownDelegate;
    
    public _DFoxitPDFSDKEvents_OnKeyUpEventHandler m_OnKeyUpDelegate;
    
    public _DFoxitPDFSDKEvents_BeforeDrawEventHandler m_BeforeDrawDelegate;
    
    public _DFoxitPDFSDKEvents_AfterDrawEventHandler m_AfterDrawDelegate;
    
    public _DFoxitPDFSDKEvents_OnZoomChangeEventHandler m_OnZoomChangeDelegate;
    
    public _DFoxitPDFSDKEvents_OnPageChangeEventHandler m_OnPageChangeDelegate;
    
    public _DFoxitPDFSDKEvents_OnOpenPasswordEventHandler m_OnOpenPasswordDelegate;
    
    public _DFoxitPDFSDKEvents_OnHyperLinkEventHandler m_OnHyperLinkDelegate;
    
    public _DFoxitPDFSDKEvents_OnSearchProgressEventHandler m_OnSearchProgressDelegate;
    
    public _DFoxitPDFSDKEvents_OnOpenDocumentEventHandler m_OnOpenDocumentDelegate;
    
    public _DFoxitPDFSDKEvents_CustomFileGetSizeEventHandler m_CustomFileGetSizeDelegate;
    
    public _DFoxitPDFSDKEvents_CustomFileGetBlockEventHandler m_CustomFileGetBlockDelegate;
    
    public _DFoxitPDFSDKEvents_OnContextMenuIndexEventHandler m_OnContextMenuIndexDelegate;
    
    public _DFoxitPDFSDKEvents_OnDocumentChangeEventHandler m_OnDocumentChangeDelegate;
    
    public _DFoxitPDFSDKEvents_OnClickEventHandler m_OnClickDelegate;
    
    public _DFoxitPDFSDKEvents_OnDbClickEventHandler m_OnDbClickDelegate;
    
    public _DFoxitPDFSDKEvents_OnRButtonClickEventHandler m_OnRButtonClickDelegate;
    
    public _DFoxitPDFSDKEvents_OnCloseDocumentEventHandler m_OnCloseDocumentDelegate;
    
    public _DFoxitPDFSDKEvents_OnOpenFileEventHandler m_OnOpenFileDelegate;
    
    public _DFoxitPDFSDKEvents_OnDownLoadFinishEventHandler m_OnDownLoadFinishDelegate;
    
    public _DFoxitPDFSDKEvents_FormFieldErrorEventHandler m_FormFieldErrorDelegate;
    
    public _DFoxitPDFSDKEvents_OnFilePathInvalidateEventHandler m_OnFilePathInvalidateDelegate;
    
    public _DFoxitPDFSDKEvents_OnShowSavePromptEventHandler m_OnShowSavePromptDelegate;
    
    public _DFoxitPDFSDKEvents_OnErrorOccurredEventHandler m_OnErrorOccurredDelegate;
    
    public _DFoxitPDFSDKEvents_OnUploadFinishEventHandler m_OnUploadFinishDelegate;
    
    public _DFoxitPDFSDKEvents_OnTextHyperLinkEventHandler m_OnTextHyperLinkDelegate;
    
    public _DFoxitPDFSDKEvents_OnAddMenuItemActionEventHandler m_OnAddMenuItemActionDelegate;
    
    public _DFoxitPDFSDKEvents_OnExcuteMenuItemEventHandler m_OnExcuteMenuItemDelegate;
    
    public _DFoxitPDFSDKEvents_OnDoGoToRActionEventHandler m_OnDoGoToRActionDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotCreatedEventHandler m_OnAnnotCreatedDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotDeletedEventHandler m_OnAnnotDeletedDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotModifiedEventHandler m_OnAnnotModifiedDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotReplyCreatedEventHandler m_OnAnnotReplyCreatedDelegate;
    
    public _DFoxitPDFSDKEvents_OnAnnotReplyDeletedEventHandler m_OnAnnotReplyDeletedDelegate;
    
    /// <summary>
    /// Set to zero in the constructor and never read or changed by any method in this class, so
    /// whatever outside code stores here stays as it was.
    /// </summary>
    public int m_dwCookie;
    
    /// <summary>
    /// Internal, so only code in this assembly can create an instance. Every delegate field starts
    /// null, so a new instance drops all events until handlers are assigned.
    /// </summary>
    internal _DFoxitPDFSDKEvents_SinkHelper()
    {
      m_dwCookie = 0;
    }
    
    /// <summary>
    /// Every method in this class follows the same pattern: it tests its own field, does nothing
    /// when the field is null, and otherwise calls it once. An exception thrown by the handler is
    /// not caught here and leaves this method to its caller.
    /// </summary>
    public void OnMouseDown(short a, int b, int c)
    {
      if ((m_OnMouseDownDelegate != null))
      {
        m_OnMouseDownDelegate(a, b, c);
      }
    }
    
    public void OnMouseMove(short a, int b, int c)
    {
      if ((m_OnMouseMoveDelegate != null))
      {
        m_OnMouseMoveDelegate(a, b, c);
      }
    }
    
    public void OnMouseUp(short a, int b, int c)
    {
      if ((m_OnMouseUpDelegate != null))
      {
        m_OnMouseUpDelegate(a, b, c);
      }
    }
    
    /// <summary>
    /// b goes to the handler by reference. With no handler, b keeps the caller's value, so true
    /// stays true. If a handler sets it to false, the caller sees false once this returns. With
    /// several combined handlers, each one sees the value the previous one wrote, and the last
    /// write wins.
    /// </summary>
    public void OnAnnotResizing(PDFAnnot a, ref bool b)
    {
      if ((m_OnAnnotResizingDelegate != null))
      {
        m_OnAnnotResizingDelegate(a, ref b);
      }
    }
    
    /// <summary>
    /// Forwards all eight values unchanged and in the same order, so a handler must take them in
    /// exactly this order. Swapping two floats in a handler's signature would not be caught,
    /// because they share a type.
    /// </summary>
    public void OnDrawLineAnnot(float a, float b, float c, float d, int e, float f, int g, float h)
    {
      if ((m_OnDrawLineAnnotDelegate != null))
      {
        m_OnDrawLineAnnotDelegate(a, b, c, d, e, f, g, h);
      }
    }
    
    /// <summary>
    /// The string is by reference, so a handler can put a different string in its place. With no
    /// handler, the caller gets back the same reference it passed, null included.
    /// </summary>
    public void OnGetIconFilePath(ref string a)
    {
      if ((m_OnGetIconFilePathDelegate != null))
      {
        m_OnGetIconFilePathDelegate(ref a);
      }
    }
    
    /// <summary>
    /// Takes no by-reference argument, so the handler has no way to send a value back through this
    /// call.
    /// </summary>
    public void OnBeforeAnnotDeleted(int a, int b)
    {
      if ((m_OnBeforeAnnotDeletedDelegate != null))
      {
        m_OnBeforeAnnotDeletedDelegate(a, b);
      }
    }
    
    public void OnFormFieldModified(PDFFormField a)
    {
      if ((m_OnFormFieldModifiedDelegate != null))
      {
        m_OnFormFieldModifiedDelegate(a);
      }
    }
    
    public void OnFormFieldKillFocus(PDFFormField a)
    {
      if ((m_OnFormFieldKillFocusDelegate != null))
      {
        m_OnFormFieldKillFocusDelegate(a);
      }
    }
    
    /// <summary>
    /// The two shorts and two ints are passed by value and without conversion, so any change a
    /// handler makes to them stays inside the handler.
    /// </summary>
    public void OnMouseWheel(short a, short b, int c, int d)
    {
      if ((m_OnMouseWheelDelegate != null))
      {
        m_OnMouseWheelDelegate(a, b, c, d);
      }
    }
    
    public void OnVScroll(short a, int b)
    {
      if ((m_OnVScrollDelegate != null))
      {
        m_OnVScrollDelegate(a, b);
      }
    }
    
    public void OnHScroll(short a, int b)
    {
      if ((m_OnHScrollDelegate != null))
      {
        m_OnHScrollDelegate(a, b);
      }
    }
    
    public void OnAnnotReplyModified(int a, int b, string c)
    {
      if ((m_OnAnnotReplyModifiedDelegate != null))
      {
        m_OnAnnotReplyModifiedDelegate(a, b, c);
      }
    }
    
    /// <summary>
    /// Only d is by reference. The handler may change the annotation object a refers to, but
    /// reassigning a, b or c changes nothing the caller sees.
    /// </summary>
    public void OnAnnotLButtonDown(PDFAnnot a, float b, float c, ref bool d)
    {
      if ((m_OnAnnotLButtonDownDelegate != null))
      {
        m_OnAnnotLButtonDownDelegate(a, b, c, ref d);
      }
    }
    
    public void OnAnnotPosChanged(PDFAnnot a, float b, float c)
    {
      if ((m_OnAnnotPosChangedDelegate != null))
      {
        m_OnAnnotPosChangedDelegate(a, b, c);
      }
    }
    
    public void OnAnnotLButtonUp(PDFAnnot a, float b, float c, ref bool d)
    {
      if ((m_OnAnnotLButtonUpDelegate != null))
      {
        m_OnAnnotLButtonUpDelegate(a, b, c, ref d);
      }
    }
    
    public void OnAnnotRButtonDown(PDFAnnot a, float b, float c, ref bool d)
    {
      if ((m_OnAnnotRButtonDownDelegate != null))
      {
        m_OnAnnotRButtonDownDelegate(a, b, c, ref d);
      }
    }
    
    public void OnAnnotRButtonUp(PDFAnnot a, float b, float c, ref bool d)
    {
      if ((m_OnAnnotRButtonUpDelegate != null))
      {
        m_OnAnnotRButtonUpDelegate(a, b, c, ref d);
      }
    }
    
    public void OnAnnotLButtonDbClick(PDFAnnot a, float b, float c, ref bool d)
    {
      if ((m_OnAnnotLButtonDbClickDelegate != null))
      {
        m_OnAnnotLButtonDbClickDelegate(a, b, c, ref d);
      }
    }
    
    public void OnAnnotMoving(PDFAnnot a, float b, float c, ref bool d)
    {
      if ((m_OnAnnotMovingDelegate != null))
      {
        m_OnAnnotMovingDelegate(a, b, c, ref d);
      }
    }
    
    /// <summary>
    /// The same annotation reference is passed on as given, and a null reference is forwarded as
    /// null without any check here.
    /// </summary>
    public void OnAnnotMouseEnter(PDFAnnot a)
    {
      if ((m_OnAnnotMouseEnterDelegate != null))
      {
        m_OnAnnotMouseEnterDelegate(a);
      }
    }
    
    public void OnAnnotMouseExit(PDFAnnot a)
    {
      if ((m_OnAnnotMouseExitDelegate != null))
      {
        m_OnAnnotMouseExitDelegate(a);
      }
    }
    
    /// <summary>
    /// Single-argument signature methods like this one pass the reference straight through and
    /// return nothing to the caller.
    /// </summary>
    public void OnSetSignatureInfo(PDFSignatureField a)
    {
      if ((m_OnSetSignatureInfoDelegate != null))
      {
        m_OnSetSignatureInfoDelegate(a);
      }
    }
    
    public void OnSigning(PDFSignatureField a)
    {
      if ((m_OnSigningDelegate != null))
      {
        m_OnSigningDelegate(a);
      }
    }
    
    public void OnVerifying(PDFSignatureField a)
    {
      if ((m_OnVerifyingDelegate != null))
      {
        m_OnVerifyingDelegate(a);
      }
    }
    
    /// <summary>
    /// b is by reference, so its value after the call is the caller's own value unless a handler
    /// writes it.
    /// </summary>
    public void OnShowSignaturePropertyDialog(PDFSignatureField a, ref bool b)
    {
      if ((m_OnShowSignaturePropertyDialogDelegate != null))
      {
        m_OnShowSignaturePropertyDialogDelegate(a, ref b);
      }
    }
    
    public void CreateImpression(int a)
    {
      if ((m_CreateImpressionDelegate != null))
      {
        m_CreateImpressionDelegate(a);
      }
    }
    
    /// <summary>
    /// All three ints are by value, so this method sends no data back to its caller whatever the
    /// handler does.
    /// </summary>
    public void OnFetchAsyncFileData(int a, int b, int c)
    {
      if ((m_OnFetchAsyncFileDataDelegate != null))
      {
        m_OnFetchAsyncFileDataDelegate(a, b, c);
      }
    }
    
    public void OnCurPageIndexChanged(int a, int b)
    {
      if ((m_OnCurPageIndexChangedDelegate != null))
      {
        m_OnCurPageIndexChangedDelegate(a, b);
      }
    }
    
    /// <summary>
    /// b is an object passed by value. A handler may alter the object b refers to, but cannot give
    /// the caller a different object, unlike OnPagesContextMenuIndex below.
    /// </summary>
    public void OnSigContextMenuIndex(short a, object b)
    {
      if ((m_OnSigContextMenuIndexDelegate != null))
      {
        m_OnSigContextMenuIndexDelegate(a, b);
      }
    }
    
    /// <summary>
    /// Here b is by reference, so a handler can hand back a different object, or null, in place of
    /// the one it received.
    /// </summary>
    public void OnPagesContextMenuIndex(short a, ref object b)
    {
      if ((m_OnPagesContextMenuIndexDelegate != null))
      {
        m_OnPagesContextMenuIndexDelegate(a, ref b);
      }
    }
    
    public void OnBookmarkContextMenuIndex(short a)
    {
      if ((m_OnBookmarkContextMenuIndexDelegate != null))
      {
        m_OnBookmarkContextMenuIndexDelegate(a);
      }
    }
    
    public void OnFormFieldClick(PDFFormField a)
    {
      if ((m_OnFormFieldClickDelegate != null))
      {
        m_OnFormFieldClickDelegate(a);
      }
    }
    
    /// <summary>
    /// The int is by reference, so a handler may rewrite it before the caller reads it back. Left
    /// alone, the caller's value returns unchanged, so 65 stays 65.
    /// </summary>
    public void OnFormFieldKeyDown(PDFFormField a, ref int b)
    {
      if ((m_OnFormFieldKeyDownDelegate != null))
      {
        m_OnFormFieldKeyDownDelegate(a, ref b);
      }
    }
    
    public void OnFormFieldKeyUp(PDFFormField a, ref int b)
    {
      if ((m_OnFormFieldKeyUpDelegate != null))
      {
        m_OnFormFieldKeyUpDelegate(a, ref b);
      }
    }
    
    public void OnSetFocus(int a)
    {
      if ((m_OnSetFocusDelegate != null))
      {
        m_OnSetFocusDelegate(a);
      }
    }
    
    public void OnKillFocus(int a)
    {
      if ((m_OnKillFocusDelegate != null))
      {
        m_OnKillFocusDelegate(a);
      }
    }
    
    /// <summary>
    /// d is the only by-reference value, and it comes back as the caller sent it when no handler is
    /// set.
    /// </summary>
    public void OnDbClickEx(int a, int b, int c, ref bool d)
    {
      if ((m_OnDbClickExDelegate != null))
      {
        m_OnDbClickExDelegate(a, b, c, ref d);
      }
    }
    
    public void OnRButtonClickEx(int a, int b, int c, ref bool d)
    {
      if ((m_OnRButtonClickExDelegate != null))
      {
        m_OnRButtonClickExDelegate(a, b, c, ref d);
      }
    }
    
    /// <summary>
    /// Has the same signature as OnDoGoToRAction but reads its own field, so a handler assigned to
    /// one never receives calls made on the other.
    /// </summary>
    public void OnDoGoToEAction(string a, Link_Dest b)
    {
      if ((m_OnDoGoToEActionDelegate != null))
      {
        m_OnDoGoToEActionDelegate(a, b);
      }
    }
    
    public void OnDrawCtrlBackground(int a, int b, int c, int d, int e)
    {
      if ((m_OnDrawCtrlBackgroundDelegate != null))
      {
        m_OnDrawCtrlBackgroundDelegate(a, b, c, d, e);
      }
    }
    
    /// <summary>
    /// Forwards the string and short as given, null strings included. Nothing here checks, logs or
    /// swallows them.
    /// </summary>
    public void OnCriticalError(string a, short b)
    {
      if ((m_OnCriticalErrorDelegate != null))
      {
        m_OnCriticalErrorDelegate(a, b);
      }
    }
    
    /// <summary>
    /// The three bools are by value, so the handler only reads them and cannot report anything back
    /// through this call.
    /// </summary>
    public void OnKeyDown(short a, bool b, bool c, bool d)
    {
      if ((m_OnKeyDownDelegate != null))
      {
        m_OnKeyDownDelegate(a, b, c, d);
      }
    }
    
    public void OnKeyUp(short a, bool b, bool c, bool d)
    {
      if ((m_OnKeyUpDelegate != null))
      {
        m_OnKeyUpDelegate(a, b, c, d);
      }
    }
    
    /// <summary>
    /// BeforeDraw and AfterDraw use separate fields. This class adds no pairing or ordering between
    /// them, so handlers see them in whatever order the caller makes the calls.
    /// </summary>
    public void BeforeDraw(int a)
    {
      if ((m_BeforeDrawDelegate != null))
      {
        m_BeforeDrawDelegate(a);
      }
    }
    
    public void AfterDraw(int a)
    {
      if ((m_AfterDrawDelegate != null))
      {
        m_AfterDrawDelegate(a);
      }
    }
    
    /// <summary>
    /// Carries no data, so a handler learns only that the call happened.
    /// </summary>
    public void OnZoomChange()
    {
      if ((m_OnZoomChangeDelegate != null))
      {
        m_OnZoomChangeDelegate();
      }
    }
    
    public void OnPageChange()
    {
      if ((m_OnPageChangeDelegate != null))
      {
        m_OnPageChangeDelegate();
      }
    }
    
    /// <summary>
    /// Both a and b are by reference. With no handler, neither changes, so the caller gets back
    /// exactly what it sent.
    /// </summary>
    public void OnOpenPassword(ref string a, ref bool b)
    {
      if ((m_OnOpenPasswordDelegate != null))
      {
        m_OnOpenPasswordDelegate(ref a, ref b);
      }
    }
    
    public void OnHyperLink(string a, string b, Link_Dest c, ref bool d)
    {
      if ((m_OnHyperLinkDelegate != null))
      {
        m_OnHyperLinkDelegate(a, b, c, ref d);
      }
    }
    
    public void OnSearchProgress(int a, int b)
    {
      if ((m_OnSearchProgressDelegate != null))
      {
        m_OnSearchProgressDelegate(a, b);
      }
    }
    
    public void OnOpenDocument(string a)
    {
      if ((m_OnOpenDocumentDelegate != null))
      {
        m_OnOpenDocumentDelegate(a);
      }
    }
    
    /// <summary>
    /// The by-reference int is the only argument, so without a handler the caller just gets its own
    /// starting value back, and 0 stays 0.
    /// </summary>
    public void CustomFileGetSize(ref int a)
    {
      if ((m_CustomFileGetSizeDelegate != null))
      {
        m_CustomFileGetSizeDelegate(ref a);
      }
    }
    
    /// <summary>
    /// Unlike CustomFileGetSize above, all three ints here are by value, so this method passes
    /// nothing back to its caller.
    /// </summary>
    public void CustomFileGetBlock(int a, int b, int c)
    {
      if ((m_CustomFileGetBlockDelegate != null))
      {
        m_CustomFileGetBlockDelegate(a, b, c);
      }
    }
    
    public void OnContextMenuIndex(short a)
    {
      if ((m_OnContextMenuIndexDelegate != null))
      {
        m_OnContextMenuIndexDelegate(a);
      }
    }
    
    public void OnDocumentChange()
    {
      if ((m_OnDocumentChangeDelegate != null))
      {
        m_OnDocumentChangeDelegate();
      }
    }
    
    /// <summary>
    /// Unlike OnDbClick and OnRButtonClick below, this takes a by-reference bool that a handler can
    /// set for the caller to read.
    /// </summary>
    public void OnClick(int a, int b, int c, ref bool d)
    {
      if ((m_OnClickDelegate != null))
      {
        m_OnClickDelegate(a, b, c, ref d);
      }
    }
    
    /// <summary>
    /// Has no by-reference flag, so its handler cannot report anything back, unlike OnDbClickEx.
    /// </summary>
    public void OnDbClick(int a, int b, int c)
    {
      if ((m_OnDbClickDelegate != null))
      {
        m_OnDbClickDelegate(a, b, c);
      }
    }
    
    public void OnRButtonClick(int a, int b, int c)
    {
      if ((m_OnRButtonClickDelegate != null))
      {
        m_OnRButtonClickDelegate(a, b, c);
      }
    }
    
    public void OnCloseDocument(string a)
    {
      if ((m_OnCloseDocumentDelegate != null))
      {
        m_OnCloseDocumentDelegate(a);
      }
    }
    
    /// <summary>
    /// A single short goes through by value, and the method returns nothing.
    /// </summary>
    public void OnOpenFile(short a)
    {
      if ((m_OnOpenFileDelegate != null))
      {
        m_OnOpenFileDelegate(a);
      }
    }
    
    public void OnDownLoadFinish()
    {
      if ((m_OnDownLoadFinishDelegate != null))
      {
        m_OnDownLoadFinishDelegate();
      }
    }
    
    public void FormFieldError(int a)
    {
      if ((m_FormFieldErrorDelegate != null))
      {
        m_FormFieldErrorDelegate(a);
      }
    }
    
    public void OnFilePathInvalidate(string a)
    {
      if ((m_OnFilePathInvalidateDelegate != null))
      {
        m_OnFilePathInvalidateDelegate(a);
      }
    }
    
    /// <summary>
    /// Takes two by-reference values of different types. A handler may set either, both or neither,
    /// and any value it leaves alone returns as passed.
    /// </summary>
    public void OnShowSavePrompt(ref bool a, ref short b)
    {
      if ((m_OnShowSavePromptDelegate != null))
      {
        m_OnShowSavePromptDelegate(ref a, ref b);
      }
    }
    
    public void OnErrorOccurred(string a)
    {
      if ((m_OnErrorOccurredDelegate != null))
      {
        m_OnErrorOccurredDelegate(a);
      }
    }
    
    public void OnUploadFinish(short a)
    {
      if ((m_OnUploadFinishDelegate != null))
      {
        m_OnUploadFinishDelegate(a);
      }
    }
    
    public void OnTextHyperLink(string a, ref bool b)
    {
      if ((m_OnTextHyperLinkDelegate != null))
      {
        m_OnTextHyperLinkDelegate(a, ref b);
      }
    }
    
    /// <summary>
    /// The string is by reference, so a handler can replace it for the caller. With no handler, the
    /// caller's reference comes back unchanged.
    /// </summary>
    public void OnAddMenuItemAction(ref string a)
    {
      if ((m_OnAddMenuItemActionDelegate != null))
      {
        m_OnAddMenuItemActionDelegate(ref a);
      }
    }
    
    /// <summary>
    /// a is passed by value and only b is by reference, so only b can carry a result back to the
    /// caller.
    /// </summary>
    public void OnExcuteMenuItem(string a, ref bool b)
    {
      if ((m_OnExcuteMenuItemDelegate != null))
      {
        m_OnExcuteMenuItemDelegate(a, ref b);
      }
    }
    
    public void OnDoGoToRAction(string a, Link_Dest b)
    {
      if ((m_OnDoGoToRActionDelegate != null))
      {
        m_OnDoGoToRActionDelegate(a, b);
      }
    }
    
    /// <summary>
    /// OnAnnotCreated, OnAnnotDeleted and OnAnnotModified share the same two-int signature but each
    /// reads its own field, so one handler must be assigned to each field that should receive
    /// calls.
    /// </summary>
    public void OnAnnotCreated(int a, int b)
    {
      if ((m_OnAnnotCreatedDelegate != null))
      {
        m_OnAnnotCreatedDelegate(a, b);
      }
    }
    
    public void OnAnnotDeleted(int a, int b)
    {
      if ((m_OnAnnotDeletedDelegate != null))
      {
        m_OnAnnotDeletedDelegate(a, b);
      }
    }
    
    public void OnAnnotModified(int a, int b)
    {
      if ((m_OnAnnotModifiedDelegate != null))
      {
        m_OnAnnotModifiedDelegate(a, b);
      }
    }
    
    /// <summary>
    /// Shares its signature with OnAnnotReplyModified and OnAnnotReplyDeleted. All three take their
    /// values by value and return nothing.
    /// </summary>
    public void OnAnnotReplyCreated(int a, int b, string c)
    {
      if ((m_OnAnnotReplyCreatedDelegate != null))
      {
        m_OnAnnotReplyCreatedDelegate(a, b, c);
      }
    }
    
    /// <summary>
    /// Like every other method here, this does nothing when its field is null, so an unassigned
    /// field drops the call without any error.
    /// </summary>
    public void OnAnnotReplyDeleted(int a, int b, string c)
    {
      if ((m_OnAnnotReplyDeletedDelegate != null))
      {
        m_OnAnnotReplyDeletedDelegate(a, b, c);
      }
    }
  }
}
