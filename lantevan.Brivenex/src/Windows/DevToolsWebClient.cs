/*
 * A CefClient with no overrides, passed by CefWindow as the client for DevTools.
 */
using Xilium.CefGlue;

namespace lantevan.Brivenex.Windows
{
    class DevToolsWebClient : CefClient
    {
        public DevToolsWebClient()
        {
            
        }
    }
}
