/*
 * Declares one void delegate type per event argument class, each shaped as (object sender,
 * argument e), so that each notification can have an event and handlers with a distinct type. The
 * delegates hold no state and impose no call order; they only fix the shape a handler must have.
 * Every one returns void, so a handler hands nothing back through a return value, and anything the
 * raiser reads afterwards can only come through the argument object or through shared state.
 */
using AxIxlaNia;


namespace AxIxlaNia
{
	#region delegate

	/// <summary>
	/// The sender is typed as object, so a handler that needs the raising object must cast it; a
	/// direct cast to the wrong type throws InvalidCastException, while as or is lets the handler
	/// test first.
	/// </summary>
	public delegate void _DFoxitPDFSDKEvents_OnDoGoToRActionEventHandler(object sender, _DFoxitPDFSDKEvents_OnDoGoToRActionEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEventHandler(object sender, _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnDrawLineAnnotEventHandler(object sender, _DFoxitPDFSDKEvents_OnDrawLineAnnotEvent e);

	/// <summary>
	/// Like every delegate here, this one is multicast: with several handlers attached, one
	/// invocation calls them in the order they were added, and an exception thrown by one handler
	/// stops the later ones from running.
	/// </summary>
	public delegate void _DFoxitPDFSDKEvents_OnErrorOccurredEventHandler(object sender, _DFoxitPDFSDKEvents_OnErrorOccurredEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnExcuteMenuItemEventHandler(object sender, _DFoxitPDFSDKEvents_OnExcuteMenuItemEvent e);

	/// <summary>
	/// If the argument type is a class, a method whose second parameter is more general, such as
	/// object, can still be bound to this delegate through parameter contravariance, so one method
	/// can serve several of these events.
	/// </summary>
	public delegate void _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEventHandler(object sender, _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnFilePathInvalidateEventHandler(object sender, _DFoxitPDFSDKEvents_OnFilePathInvalidateEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnFormFieldClickEventHandler(object sender, _DFoxitPDFSDKEvents_OnFormFieldClickEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnFormFieldKeyDownEventHandler(object sender, _DFoxitPDFSDKEvents_OnFormFieldKeyDownEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnFormFieldKeyUpEventHandler(object sender, _DFoxitPDFSDKEvents_OnFormFieldKeyUpEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnFormFieldKillFocusEventHandler(object sender, _DFoxitPDFSDKEvents_OnFormFieldKillFocusEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnFormFieldModifiedEventHandler(object sender, _DFoxitPDFSDKEvents_OnFormFieldModifiedEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnGetIconFilePathEventHandler(object sender, _DFoxitPDFSDKEvents_OnGetIconFilePathEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnHScrollEventHandler(object sender, _DFoxitPDFSDKEvents_OnHScrollEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnHyperLinkEventHandler(object sender, _DFoxitPDFSDKEvents_OnHyperLinkEvent e);

	/// <summary>
	/// Each delegate names its own argument class, so a handler written for one event cannot be
	/// subscribed to another unless its parameter types match the other delegate or are bases of
	/// them.
	/// </summary>
	public delegate void _DFoxitPDFSDKEvents_OnKeyDownEventHandler(object sender, _DFoxitPDFSDKEvents_OnKeyDownEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnKeyUpEventHandler(object sender, _DFoxitPDFSDKEvents_OnKeyUpEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnKillFocusEventHandler(object sender, _DFoxitPDFSDKEvents_OnKillFocusEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnMouseDownEventHandler(object sender, _DFoxitPDFSDKEvents_OnMouseDownEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnMouseMoveEventHandler(object sender, _DFoxitPDFSDKEvents_OnMouseMoveEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnMouseUpEventHandler(object sender, _DFoxitPDFSDKEvents_OnMouseUpEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnMouseWheelEventHandler(object sender, _DFoxitPDFSDKEvents_OnMouseWheelEvent e);

	/// <summary>
	/// Adding the same method twice puts it in the invocation list twice, so it runs twice on each
	/// raise.
	/// </summary>
	public delegate void _DFoxitPDFSDKEvents_OnOpenDocumentEventHandler(object sender, _DFoxitPDFSDKEvents_OnOpenDocumentEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnOpenFileEventHandler(object sender, _DFoxitPDFSDKEvents_OnOpenFileEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnOpenPasswordEventHandler(object sender, _DFoxitPDFSDKEvents_OnOpenPasswordEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEventHandler(object sender, _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnRButtonClickEventHandler(object sender, _DFoxitPDFSDKEvents_OnRButtonClickEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnRButtonClickExEventHandler(object sender, _DFoxitPDFSDKEvents_OnRButtonClickExEvent e);

	/// <summary>
	/// With no handler attached, the field holding this delegate is null, and invoking it directly
	/// throws NullReferenceException, so a raiser has to check first, for example with ?.Invoke.
	/// </summary>
	public delegate void _DFoxitPDFSDKEvents_OnSearchProgressEventHandler(object sender, _DFoxitPDFSDKEvents_OnSearchProgressEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnSetFocusEventHandler(object sender, _DFoxitPDFSDKEvents_OnSetFocusEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnSetSignatureInfoEventHandler(object sender, _DFoxitPDFSDKEvents_OnSetSignatureInfoEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnShowSavePromptEventHandler(object sender, _DFoxitPDFSDKEvents_OnShowSavePromptEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEventHandler(object sender, _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnSigContextMenuIndexEventHandler(object sender, _DFoxitPDFSDKEvents_OnSigContextMenuIndexEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnSigningEventHandler(object sender, _DFoxitPDFSDKEvents_OnSigningEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnTextHyperLinkEventHandler(object sender, _DFoxitPDFSDKEvents_OnTextHyperLinkEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnUploadFinishEventHandler(object sender, _DFoxitPDFSDKEvents_OnUploadFinishEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnVScrollEventHandler(object sender, _DFoxitPDFSDKEvents_OnVScrollEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnVerifyingEventHandler(object sender, _DFoxitPDFSDKEvents_OnVerifyingEvent e);

	/// <summary>
	/// Handlers run synchronously on the thread that raises the event, so a slow handler here holds
	/// up the raiser until it returns.
	/// </summary>
	public delegate void _DFoxitPDFSDKEvents_AfterDrawEventHandler(object sender, _DFoxitPDFSDKEvents_AfterDrawEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnAnnotCreatedEventHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotCreatedEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnAnnotDeletedEventHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotDeletedEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEventHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnAnnotLButtonDownEventHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonDownEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnAnnotLButtonUpEventHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonUpEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnAnnotModifiedEventHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotModifiedEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnAnnotRButtonDownEventHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotRButtonDownEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnClickEventHandler(object sender, _DFoxitPDFSDKEvents_OnClickEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnCloseDocumentEventHandler(object sender, _DFoxitPDFSDKEvents_OnCloseDocumentEvent e);

	public delegate void _DFoxitPDFSDKEvents_OnCurPageIndexChangedEventHandler(object sender, _DFoxitPDFSDKEvents_OnCurPageIndexChangedEvent e);

	/// <summary>
	/// Removing a handler with -= takes out the last matching entry in the invocation list;
	/// removing a method that was never added leaves the list as it was and throws nothing.
	/// </summary>
	public delegate void _DFoxitPDFSDKEvents_OnDbClickEventHandler(object sender, _DFoxitPDFSDKEvents_OnDbClickEvent e);

	#endregion
}
