using Newtonsoft.Json;
using Xilium.CefGlue.WindowsForms;

namespace SELMELIO.Player.CefWebPlayer
{
    /// <summary>
    /// Sends the document viewers their commands ("ppt_switch_page", "word_msg_set_page", ...).
    /// </summary>
    public static class ReaderHelper
    {
        /// <summary>
        /// The script that hands a command to the viewer page: its value goes as a string, or as
        /// it stands (a number) when <paramref name="isText"/> is false.
        /// </summary>
        public static string BuildMessageScript(string message, string value, bool isText = true)
        {
            var argument = isText ? JsonConvert.SerializeObject(value ?? string.Empty) : (string.IsNullOrEmpty(value) ? "null" : value);
            return "if(window.onBrowserMessage){window.onBrowserMessage(" + JsonConvert.SerializeObject(message) + "," + argument + ");}";
        }

        /// <summary>
        /// Runs the command in the browser's main frame.
        /// </summary>
        public static void SendBrowserMessage(CefWebBrowser browser, string message, string value, bool isText = true)
        {
            var frame = browser.GetMainFrame();
            if (frame != null)
            {
                frame.ExecuteJavaScript(BuildMessageScript(message, value, isText), frame.Url, 0);
            }
        }
    }
}
