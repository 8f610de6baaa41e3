using Xilium.CefGlue;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// CEF client with no handlers of its own, so the CefClient defaults apply.
    /// </summary>
    public class DevToolsWebClient : Xilium.CefGlue.CefClient
    {
        #region 构造函数

        public DevToolsWebClient()
        { }

        #endregion
    }
}
