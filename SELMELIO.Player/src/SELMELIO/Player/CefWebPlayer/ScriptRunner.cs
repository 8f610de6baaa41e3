using Newtonsoft.Json;
using Xilium.CefGlue;

namespace SELMELIO.Player.CefWebPlayer
{
    /// <summary>
    /// Binds the current player's viewer page: the main frame that shows the viewer address, told
    /// which document type it shows.
    /// </summary>
    public static class ScriptRunner
    {
        public static CefFrame Frame { get; private set; }
        public static string ViewerType { get; private set; }

        public static void InitScriptRunner(CefFrame frame, string viewerUrl, string viewerType)
        {
            Frame = frame;
            ViewerType = viewerType;
            if (frame != null && frame.Url != null && frame.Url.StartsWith(viewerUrl ?? string.Empty))
            {
                frame.ExecuteJavaScript("window.viewerType=" + JsonConvert.SerializeObject(viewerType) + ";", frame.Url, 0);
            }
        }

        public static void Clear()
        {
            Frame = null;
            ViewerType = null;
        }
    }
}
