using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Xilium.CefGlue;
using Xilium.CefGlue.Wrapper;

namespace SELMELIO.Player
{
    /// <summary>
    /// The players' JS bridge: a page calls window.jscallnative({name, type:'callByName', param})
    /// where param is its arguments as JSON; the handler calls the target's public method of that
    /// name (ignoring case) with them, on the target's UI thread, and answers with its result.
    /// </summary>
    public class XCMessageHandler : CefMessageRouterBrowserSide.Handler
    {
        private readonly object mTarget;

        public XCMessageHandler(object target)
        {
            mTarget = target;
        }

        public override bool OnQuery(CefBrowser browser, CefFrame frame, long queryId, string request, bool persistent, CefMessageRouterBrowserSide.Callback callback)
        {
            string name;
            JToken[] args;
            if (!TryParse(request, out name, out args))
            {
                return false;
            }

            try
            {
                object result;
                if (!CallByName(name, args, out result))
                {
                    callback.Failure(-1, "no function " + name);
                    return true;
                }
                callback.Success(result == null ? string.Empty : Convert.ToString(result));
            }
            catch (Exception ex)
            {
                callback.Failure(-2, (ex.InnerException ?? ex).Message);
            }
            return true;
        }

        /// <summary>
        /// Reads a callByName request: its name and its arguments, given as a JSON array or as the
        /// object a page's arguments serialise to ({"0":...,"1":...}).
        /// </summary>
        public static bool TryParse(string request, out string name, out JToken[] args)
        {
            name = null;
            args = null;
            JObject json;
            try
            {
                json = JObject.Parse(request);
            }
            catch (Exception)
            {
                return false;
            }
            if (!string.Equals((string)json["type"], "callByName", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            name = (string)json["name"];
            var param = json["param"];
            if (param != null && param.Type == JTokenType.String)
            {
                var text = (string)param;
                param = string.IsNullOrEmpty(text) ? null : JToken.Parse(text);
            }
            if (param is JArray)
            {
                args = ((JArray)param).ToArray();
            }
            else if (param is JObject)
            {
                args = ((JObject)param).Properties().OrderBy(p => int.Parse(p.Name)).Select(p => p.Value).ToArray();
            }
            else
            {
                args = new JToken[0];
            }
            return !string.IsNullOrEmpty(name);
        }

        /// <summary>
        /// Calls the target's public method of that name taking as many arguments; false when it
        /// has none.
        /// </summary>
        public bool CallByName(string name, JToken[] args, out object result)
        {
            result = null;
            var method = mTarget.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                return false;
            }
            var parameters = method.GetParameters();
            var values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = args[i].ToObject(parameters[i].ParameterType);
            }

            Func<object> call = () => method.Invoke(mTarget, values);
            var dispatcherObject = mTarget as System.Windows.Threading.DispatcherObject;
            result = dispatcherObject == null ? call() : OnUiThread(dispatcherObject, call);
            return true;
        }

        private static object OnUiThread(System.Windows.Threading.DispatcherObject target, Func<object> call)
        {
            return target.CheckAccess() ? call() : target.Dispatcher.Invoke(call);
        }
    }
}
