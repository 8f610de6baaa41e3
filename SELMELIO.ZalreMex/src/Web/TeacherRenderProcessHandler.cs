using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SELMELIO.Utilities;
using Xilium.CefGlue;

namespace SELMELIO.ZalreMex.Web
{
    /// <summary>
    /// Render-process side of the client's pages: every main-frame script context gets
    /// window.InvokedCSharpAction(json), through which the objects CefJSHelper writes call the
    /// client. The call {"method":"M","args":[a,b]} is passed on to the main window as the
    /// WM_COPYDATA message "M&amp;09&amp;a*#**b" that its SwitchMessages reads.
    /// </summary>
    public class TeacherRenderProcessHandler : CefRenderProcessHandler
    {
        public const string FunctionName = "InvokedCSharpAction";

        protected override void OnContextCreated(CefBrowser browser, CefFrame frame, CefV8Context context)
        {
            if (frame == null || !frame.IsMain)
            {
                return;
            }
            var handler = new CefJSV8Handler(new RenderMessageBridge());
            context.Enter();
            try
            {
                context.GetGlobal().SetValue(FunctionName, CefV8Value.CreateFunction(FunctionName, handler), CefV8PropertyAttribute.None);
            }
            finally
            {
                context.Exit();
            }
        }
    }

    /// <summary>The object whose methods the page calls through CefJSV8Handler.</summary>
    public class RenderMessageBridge
    {
        /// <summary>Title of the window the messages go to (the main window's title).</summary>
        public static string TargetWindowName = SELMELIO.ZaldeNix.ApplicationConsts.SELMELIO_PRODUCT_NAME_RECITE;

        /// <summary>Sends the call to the main window; returns whether it could be sent.</summary>
        public bool InvokedCSharpAction(string json)
        {
            string message = ToSwitchMessage(json);
            return message != null && WindowMessages.SendMessage2WinByName(message, TargetWindowName);
        }

        /// <summary>
        /// {"method":"M","args":[a,b]} as "M&amp;09&amp;a*#**b" ("M" without arguments); null when
        /// the text is not such a call.
        /// </summary>
        public static string ToSwitchMessage(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            JObject call;
            try
            {
                call = JObject.Parse(json);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
            string method = (string)call["method"];
            if (string.IsNullOrEmpty(method))
            {
                return null;
            }
            var args = call["args"] as JArray;
            if (args == null || args.Count == 0)
            {
                return method;
            }
            IEnumerable<string> parts = args.Select(a => a.Type == JTokenType.Null ? string.Empty : a.Type == JTokenType.String ? (string)a : a.ToString(Newtonsoft.Json.Formatting.None));
            return method + "&09&" + string.Join("*#**", parts);
        }
    }
}
