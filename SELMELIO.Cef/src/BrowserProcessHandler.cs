/*
 * Supplies the browser-process handler that BrowserProcessApp returns; its render-thread callback
 * only defers to the base implementation.
 */
using Xilium.CefGlue;

using SELMELIO.Configuration;

namespace SELMELIO.Cef
{
    public class BrowserProcessHandler : CefBrowserProcessHandler
    {
        protected override void OnRenderProcessThreadCreated(CefListValue extraInfo)
        {
            base.OnRenderProcessThreadCreated(extraInfo);
        }
    }
}
