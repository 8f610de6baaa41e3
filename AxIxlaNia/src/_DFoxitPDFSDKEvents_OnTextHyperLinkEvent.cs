using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the text and the cancel flag of a text hyperlink event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnTextHyperLinkEvent
    {
        public string linkText;
        public bool cancel;

        /// <summary>
        /// cancel is a writable field, so a handler can change it afterwards.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnTextHyperLinkEvent(string linkText, bool cancel)
        {
            this.linkText = linkText;
            this.cancel = cancel;
        }
    }
}
