/*
 * Hooks browser focus so that gaining focus notifies the shared PageWidget.ME instance through
 * PageImageTimedOut.
 */
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;

namespace lantevan.sdk.reader.View
{
    public class MyCefWebFocusHandler : CefFocusHandler
    {
        private CefBrowserHost host = null;

        public MyCefWebFocusHandler(CefWebBrowser core)
        {
        }

        protected override void OnGotFocus(CefBrowser browser)
        {
            // This runs before the base handler, so the widget reacts ahead of default CEF focus
            // processing.
            PageWidget.ME.PageImageTimedOut();
            base.OnGotFocus(browser);
        }
    }
}
