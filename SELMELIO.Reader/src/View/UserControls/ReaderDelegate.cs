using AxIxlaNia;

namespace SELMELIO.Reader.View.UserControls
{
    #region delegate

    /// <summary>
    /// The Reader's events hand on the control's event arguments with the Reader as sender.
    /// </summary>
    public delegate void OnAnnotLButtonDownHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonDownEvent e);

    public delegate void OnAnnotLButtonUpHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonUpEvent e);

    public delegate void OnAnnotCreatedHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotCreatedEvent e);

    public delegate void OnAnnotDeletedHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotDeletedEvent e);

    public delegate void OnAnnotModifiedHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotModifiedEvent e);

    public delegate void OnAnnotRButtonDownHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotRButtonDownEvent e);

    public delegate void OnAnnotLButtonDbClickHandler(object sender, _DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEvent e);

    public delegate void OnPageChangeHandler(object sender, System.EventArgs e);

    public delegate void OnCurPageIndexChangedHandler(object sender, _DFoxitPDFSDKEvents_OnCurPageIndexChangedEvent e);

    public delegate void PreviewKeyDownHandler(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e);

    public delegate void OnClickHandler(object sender, _DFoxitPDFSDKEvents_OnClickEvent e);

    public delegate void OnDbClickHandler(object sender, _DFoxitPDFSDKEvents_OnDbClickEvent e);

    public delegate void OnRButtonClickHandler(object sender, _DFoxitPDFSDKEvents_OnRButtonClickEvent e);

    public delegate void OnErrorOccuredHandler(object sender, _DFoxitPDFSDKEvents_OnErrorOccurredEvent e);

    public delegate void OnTextHyperLinkHandler(object sender, _DFoxitPDFSDKEvents_OnTextHyperLinkEvent e);

    public delegate void OnFormFieldClickHandler(object sender, _DFoxitPDFSDKEvents_OnFormFieldClickEvent e);

    public delegate void OnFormFieldModifiedHandler(object sender, _DFoxitPDFSDKEvents_OnFormFieldModifiedEvent e);

    #endregion
}
