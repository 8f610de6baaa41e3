namespace IxlaNia
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Implements _DFoxitPDFSDKEvents_Event over the control's connection point: each handler added
    /// gets its own sink helper, advised on the connection point, and removing the handler unadvises
    /// that helper. The connection point is looked up on the first subscription.
    /// </summary>
    internal sealed class _DFoxitPDFSDKEvents_EventProvider : _DFoxitPDFSDKEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor; the connection point is looked up from it on the first
        /// subscription and again after Dispose.
        /// </summary>
        private readonly IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One entry per live subscription, in the order added. The list is non-empty only while
        /// m_ConnectionPoint is set, which Remove and Dispose rely on.
        /// </summary>
        private readonly List<_DFoxitPDFSDKEvents_SinkHelper> m_aEventSinkHelpers = new List<_DFoxitPDFSDKEvents_SinkHelper>();
        /// <summary>
        /// Null until the first subscription and again after Dispose. Removing the last handler
        /// keeps it cached.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// The cast runs here, so an object without IConnectionPointContainer fails now with
        /// InvalidCastException, not at the first subscription. A null argument passes the cast and
        /// fails only when the first handler is added.
        /// </summary>
        public _DFoxitPDFSDKEvents_EventProvider(object pointContainer)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)pointContainer;
        }

        /// <summary>
        /// Registers one helper with the control. Under the lock, the lazy lookup and the list
        /// update cannot interleave with Remove or Dispose.
        /// </summary>
        private void Add(_DFoxitPDFSDKEvents_SinkHelper helper)
        {
            // The lock object is the provider itself, so any code in the assembly that locks the
            // provider also holds off subscriptions.
            lock (this)
            {
                // The IID is the GUID of _DFoxitPDFSDKEvents, so that interface has to carry the
                // IID of the control's source interface.
                if (m_ConnectionPoint == null)
                {
                    Guid iid = typeof(_DFoxitPDFSDKEvents).GUID;
                    // A failing HRESULT is thrown as an exception out of the add accessor, before
                    // any helper is recorded.
                    m_ConnectionPointContainer.FindConnectionPoint(ref iid, out m_ConnectionPoint);
                }
                // Advise comes before the list insert. If it throws, the helper is never listed,
                // so Remove and Dispose never unadvise a cookie the control did not issue.
                m_ConnectionPoint.Advise(helper, out int cookie);
                // The cookie, not the delegate, is what Unadvise needs to detach this one sink.
                helper.m_dwCookie = cookie;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Drops one subscription. handlerOf reads the delegate field of the event being removed,
        /// so every helper is compared on that same field.
        /// </summary>
        private void Remove(Func<_DFoxitPDFSDKEvents_SinkHelper, Delegate> handlerOf, Delegate value)
        {
            lock (this)
            {
                // Find returns the first match in subscription order. Equality is Delegate.Equals,
                // which compares target and method, not references.
                _DFoxitPDFSDKEvents_SinkHelper helper = m_aEventSinkHelpers.Find(h => Equals(handlerOf(h), value));
                // A handler never added, or already removed, is ignored. Returning here also keeps
                // an unused or disposed provider from touching its null m_ConnectionPoint.
                if (helper == null)
                {
                    return;
                }
                // The helper leaves the list before Unadvise runs, so if Unadvise throws, Dispose
                // does not try that cookie again.
                m_aEventSinkHelpers.Remove(helper);
                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
            }
        }

        /// <summary>
        /// Unadvises every remaining sink and forgets the connection point, so a later subscription
        /// starts over with a fresh lookup. A second call finds an empty list and changes nothing.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                foreach (_DFoxitPDFSDKEvents_SinkHelper helper in m_aEventSinkHelpers)
                {
                    m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                m_aEventSinkHelpers.Clear();
                // With this null, the next Add calls FindConnectionPoint again instead of reusing
                // the old point.
                m_ConnectionPoint = null;
            }
        }

        /// <summary>
        /// Every accessor below follows one pattern: add wraps the handler in a new helper with
        /// only the matching field set, and remove matches helpers on that same field.
        /// </summary>
        public event _DFoxitPDFSDKEvents_OnMouseDownEventHandler OnMouseDown
        {
            // A new helper is made on every add, even for a handler already subscribed. Adding it
            // twice gives two sinks with two cookies, and each remove unadvises one of them.
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnMouseDownDelegate = value }); }
            // This lambda must read the field the add accessor sets. If it named another event's
            // field, this subscription would never be found.
            remove { Remove(h => h.m_OnMouseDownDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnMouseMoveEventHandler OnMouseMove
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnMouseMoveDelegate = value }); }
            remove { Remove(h => h.m_OnMouseMoveDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnMouseUpEventHandler OnMouseUp
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnMouseUpDelegate = value }); }
            remove { Remove(h => h.m_OnMouseUpDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotResizingEventHandler OnAnnotResizing
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotResizingDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotResizingDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnDrawLineAnnotEventHandler OnDrawLineAnnot
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnDrawLineAnnotDelegate = value }); }
            remove { Remove(h => h.m_OnDrawLineAnnotDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnGetIconFilePathEventHandler OnGetIconFilePath
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnGetIconFilePathDelegate = value }); }
            remove { Remove(h => h.m_OnGetIconFilePathDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnBeforeAnnotDeletedEventHandler OnBeforeAnnotDeleted
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnBeforeAnnotDeletedDelegate = value }); }
            remove { Remove(h => h.m_OnBeforeAnnotDeletedDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnFormFieldModifiedEventHandler OnFormFieldModified
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnFormFieldModifiedDelegate = value }); }
            remove { Remove(h => h.m_OnFormFieldModifiedDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnFormFieldKillFocusEventHandler OnFormFieldKillFocus
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnFormFieldKillFocusDelegate = value }); }
            remove { Remove(h => h.m_OnFormFieldKillFocusDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnMouseWheelEventHandler OnMouseWheel
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnMouseWheelDelegate = value }); }
            remove { Remove(h => h.m_OnMouseWheelDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnVScrollEventHandler OnVScroll
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnVScrollDelegate = value }); }
            remove { Remove(h => h.m_OnVScrollDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnHScrollEventHandler OnHScroll
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnHScrollDelegate = value }); }
            remove { Remove(h => h.m_OnHScrollDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotReplyModifiedEventHandler OnAnnotReplyModified
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotReplyModifiedDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotReplyModifiedDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotLButtonDownEventHandler OnAnnotLButtonDown
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotLButtonDownDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotLButtonDownDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotPosChangedEventHandler OnAnnotPosChanged
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotPosChangedDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotPosChangedDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotLButtonUpEventHandler OnAnnotLButtonUp
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotLButtonUpDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotLButtonUpDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotRButtonDownEventHandler OnAnnotRButtonDown
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotRButtonDownDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotRButtonDownDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotRButtonUpEventHandler OnAnnotRButtonUp
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotRButtonUpDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotRButtonUpDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEventHandler OnAnnotLButtonDbClick
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotLButtonDbClickDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotLButtonDbClickDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotMovingEventHandler OnAnnotMoving
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotMovingDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotMovingDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotMouseEnterEventHandler OnAnnotMouseEnter
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotMouseEnterDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotMouseEnterDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotMouseExitEventHandler OnAnnotMouseExit
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotMouseExitDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotMouseExitDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnSetSignatureInfoEventHandler OnSetSignatureInfo
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnSetSignatureInfoDelegate = value }); }
            remove { Remove(h => h.m_OnSetSignatureInfoDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnSigningEventHandler OnSigning
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnSigningDelegate = value }); }
            remove { Remove(h => h.m_OnSigningDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnVerifyingEventHandler OnVerifying
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnVerifyingDelegate = value }); }
            remove { Remove(h => h.m_OnVerifyingDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnShowSignaturePropertyDialogEventHandler OnShowSignaturePropertyDialog
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnShowSignaturePropertyDialogDelegate = value }); }
            remove { Remove(h => h.m_OnShowSignaturePropertyDialogDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_CreateImpressionEventHandler CreateImpression
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_CreateImpressionDelegate = value }); }
            remove { Remove(h => h.m_CreateImpressionDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEventHandler OnFetchAsyncFileData
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnFetchAsyncFileDataDelegate = value }); }
            remove { Remove(h => h.m_OnFetchAsyncFileDataDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnCurPageIndexChangedEventHandler OnCurPageIndexChanged
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnCurPageIndexChangedDelegate = value }); }
            remove { Remove(h => h.m_OnCurPageIndexChangedDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnSigContextMenuIndexEventHandler OnSigContextMenuIndex
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnSigContextMenuIndexDelegate = value }); }
            remove { Remove(h => h.m_OnSigContextMenuIndexDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnPagesContextMenuIndexEventHandler OnPagesContextMenuIndex
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnPagesContextMenuIndexDelegate = value }); }
            remove { Remove(h => h.m_OnPagesContextMenuIndexDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnBookmarkContextMenuIndexEventHandler OnBookmarkContextMenuIndex
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnBookmarkContextMenuIndexDelegate = value }); }
            remove { Remove(h => h.m_OnBookmarkContextMenuIndexDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnFormFieldClickEventHandler OnFormFieldClick
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnFormFieldClickDelegate = value }); }
            remove { Remove(h => h.m_OnFormFieldClickDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnFormFieldKeyDownEventHandler OnFormFieldKeyDown
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnFormFieldKeyDownDelegate = value }); }
            remove { Remove(h => h.m_OnFormFieldKeyDownDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnFormFieldKeyUpEventHandler OnFormFieldKeyUp
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnFormFieldKeyUpDelegate = value }); }
            remove { Remove(h => h.m_OnFormFieldKeyUpDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnSetFocusEventHandler OnSetFocus
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnSetFocusDelegate = value }); }
            remove { Remove(h => h.m_OnSetFocusDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnKillFocusEventHandler OnKillFocus
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnKillFocusDelegate = value }); }
            remove { Remove(h => h.m_OnKillFocusDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnDbClickExEventHandler OnDbClickEx
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnDbClickExDelegate = value }); }
            remove { Remove(h => h.m_OnDbClickExDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnRButtonClickExEventHandler OnRButtonClickEx
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnRButtonClickExDelegate = value }); }
            remove { Remove(h => h.m_OnRButtonClickExDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnDoGoToEActionEventHandler OnDoGoToEAction
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnDoGoToEActionDelegate = value }); }
            remove { Remove(h => h.m_OnDoGoToEActionDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnDrawCtrlBackgroundEventHandler OnDrawCtrlBackground
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnDrawCtrlBackgroundDelegate = value }); }
            remove { Remove(h => h.m_OnDrawCtrlBackgroundDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnCriticalErrorEventHandler OnCriticalError
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnCriticalErrorDelegate = value }); }
            remove { Remove(h => h.m_OnCriticalErrorDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnKeyDownEventHandler OnKeyDown
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnKeyDownDelegate = value }); }
            remove { Remove(h => h.m_OnKeyDownDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnKeyUpEventHandler OnKeyUp
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnKeyUpDelegate = value }); }
            remove { Remove(h => h.m_OnKeyUpDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_BeforeDrawEventHandler BeforeDraw
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_BeforeDrawDelegate = value }); }
            remove { Remove(h => h.m_BeforeDrawDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_AfterDrawEventHandler AfterDraw
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_AfterDrawDelegate = value }); }
            remove { Remove(h => h.m_AfterDrawDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnZoomChangeEventHandler OnZoomChange
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnZoomChangeDelegate = value }); }
            remove { Remove(h => h.m_OnZoomChangeDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnPageChangeEventHandler OnPageChange
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnPageChangeDelegate = value }); }
            remove { Remove(h => h.m_OnPageChangeDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnOpenPasswordEventHandler OnOpenPassword
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnOpenPasswordDelegate = value }); }
            remove { Remove(h => h.m_OnOpenPasswordDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnHyperLinkEventHandler OnHyperLink
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnHyperLinkDelegate = value }); }
            remove { Remove(h => h.m_OnHyperLinkDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnSearchProgressEventHandler OnSearchProgress
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnSearchProgressDelegate = value }); }
            remove { Remove(h => h.m_OnSearchProgressDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnOpenDocumentEventHandler OnOpenDocument
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnOpenDocumentDelegate = value }); }
            remove { Remove(h => h.m_OnOpenDocumentDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_CustomFileGetSizeEventHandler CustomFileGetSize
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_CustomFileGetSizeDelegate = value }); }
            remove { Remove(h => h.m_CustomFileGetSizeDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_CustomFileGetBlockEventHandler CustomFileGetBlock
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_CustomFileGetBlockDelegate = value }); }
            remove { Remove(h => h.m_CustomFileGetBlockDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnContextMenuIndexEventHandler OnContextMenuIndex
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnContextMenuIndexDelegate = value }); }
            remove { Remove(h => h.m_OnContextMenuIndexDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnDocumentChangeEventHandler OnDocumentChange
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnDocumentChangeDelegate = value }); }
            remove { Remove(h => h.m_OnDocumentChangeDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnClickEventHandler OnClick
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnClickDelegate = value }); }
            remove { Remove(h => h.m_OnClickDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnDbClickEventHandler OnDbClick
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnDbClickDelegate = value }); }
            remove { Remove(h => h.m_OnDbClickDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnRButtonClickEventHandler OnRButtonClick
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnRButtonClickDelegate = value }); }
            remove { Remove(h => h.m_OnRButtonClickDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnCloseDocumentEventHandler OnCloseDocument
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnCloseDocumentDelegate = value }); }
            remove { Remove(h => h.m_OnCloseDocumentDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnOpenFileEventHandler OnOpenFile
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnOpenFileDelegate = value }); }
            remove { Remove(h => h.m_OnOpenFileDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnDownLoadFinishEventHandler OnDownLoadFinish
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnDownLoadFinishDelegate = value }); }
            remove { Remove(h => h.m_OnDownLoadFinishDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_FormFieldErrorEventHandler FormFieldError
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_FormFieldErrorDelegate = value }); }
            remove { Remove(h => h.m_FormFieldErrorDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnFilePathInvalidateEventHandler OnFilePathInvalidate
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnFilePathInvalidateDelegate = value }); }
            remove { Remove(h => h.m_OnFilePathInvalidateDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnShowSavePromptEventHandler OnShowSavePrompt
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnShowSavePromptDelegate = value }); }
            remove { Remove(h => h.m_OnShowSavePromptDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnErrorOccurredEventHandler OnErrorOccurred
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnErrorOccurredDelegate = value }); }
            remove { Remove(h => h.m_OnErrorOccurredDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnUploadFinishEventHandler OnUploadFinish
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnUploadFinishDelegate = value }); }
            remove { Remove(h => h.m_OnUploadFinishDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnTextHyperLinkEventHandler OnTextHyperLink
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnTextHyperLinkDelegate = value }); }
            remove { Remove(h => h.m_OnTextHyperLinkDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAddMenuItemActionEventHandler OnAddMenuItemAction
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAddMenuItemActionDelegate = value }); }
            remove { Remove(h => h.m_OnAddMenuItemActionDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnExcuteMenuItemEventHandler OnExcuteMenuItem
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnExcuteMenuItemDelegate = value }); }
            remove { Remove(h => h.m_OnExcuteMenuItemDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnDoGoToRActionEventHandler OnDoGoToRAction
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnDoGoToRActionDelegate = value }); }
            remove { Remove(h => h.m_OnDoGoToRActionDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotCreatedEventHandler OnAnnotCreated
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotCreatedDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotCreatedDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotDeletedEventHandler OnAnnotDeleted
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotDeletedDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotDeletedDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotModifiedEventHandler OnAnnotModified
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotModifiedDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotModifiedDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotReplyCreatedEventHandler OnAnnotReplyCreated
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotReplyCreatedDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotReplyCreatedDelegate, value); }
        }

        public event _DFoxitPDFSDKEvents_OnAnnotReplyDeletedEventHandler OnAnnotReplyDeleted
        {
            add { Add(new _DFoxitPDFSDKEvents_SinkHelper { m_OnAnnotReplyDeletedDelegate = value }); }
            remove { Remove(h => h.m_OnAnnotReplyDeletedDelegate, value); }
        }
    }
}
