/*
 * Plain CefClient with no overrides, passed as the client when opening the DevTools popup window.
 */
using Xilium.CefGlue;

namespace lantevan.sdk.reader.XCard.Windows
{
    class DevToolsWebClient : CefClient
    {
        public DevToolsWebClient()
        {
        }
    }
}
