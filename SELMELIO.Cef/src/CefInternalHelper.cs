using Xilium.CefGlue.Wrapper;

namespace SELMELIO.Cef
{
    /// <summary>
    /// Holds what the browser process registers once CEF has started.
    /// </summary>
    internal static class CefInternalHelper
    {
        /// <summary>
        /// The browser-side message router, paired with the renderer-side router of
        /// <see cref="InternalRenderProcessHandler"/>.
        /// </summary>
        public static CefMessageRouterBrowserSide RouterBrowserSide { get; set; }
    }
}
