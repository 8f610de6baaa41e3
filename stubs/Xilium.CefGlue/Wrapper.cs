// Stand-in for Xilium.CefGlue's message router wrapper (not served by any registry here): the
// browser side keeps its query handlers in order and hands a query to them until one takes it;
// the render side has no engine to carry queries, so it claims no process message.
using System.Collections.Generic;

namespace Xilium.CefGlue.Wrapper
{
    public sealed class CefMessageRouterConfig
    {
        public CefMessageRouterConfig()
        {
            JSQueryFunction = "cefQuery";
        }

        public string JSQueryFunction { get; set; }
    }

    public sealed class CefMessageRouterBrowserSide
    {
        private readonly List<Handler> _handlers = new List<Handler>();

        public CefMessageRouterBrowserSide(CefMessageRouterConfig config)
        {
            Config = config;
        }

        public CefMessageRouterConfig Config { get; }

        /// <summary>The name of the window function that pages call to reach this router.</summary>
        public string Address
        {
            get { return Config.JSQueryFunction; }
        }

        public bool AddHandler(Handler handler, bool first)
        {
            if (handler == null || _handlers.Contains(handler)) return false;
            if (first) _handlers.Insert(0, handler);
            else _handlers.Add(handler);
            return true;
        }

        /// <summary>Hands a page's query to the handlers in order; false when none takes it.</summary>
        public bool OnQuery(CefBrowser browser, CefFrame frame, long queryId, string request, bool persistent, Callback callback)
        {
            foreach (var handler in _handlers.ToArray())
            {
                if (handler.OnQuery(browser, frame, queryId, request, persistent, callback)) return true;
            }
            return false;
        }

        public abstract class Callback
        {
            public abstract void Success(string response);

            public abstract void Failure(int errorCode, string errorMessage);
        }

        public abstract class Handler
        {
            public abstract bool OnQuery(CefBrowser browser, CefFrame frame, long queryId, string request, bool persistent, Callback callback);
        }
    }

    public sealed class CefMessageRouterRendererSide
    {
        public CefMessageRouterRendererSide(CefMessageRouterConfig config)
        {
            Config = config;
        }

        public CefMessageRouterConfig Config { get; }

        public void OnContextCreated(CefBrowser browser, CefFrame frame, CefV8Context context) { }

        public void OnContextReleased(CefBrowser browser, CefFrame frame, CefV8Context context) { }

        public bool OnProcessMessageReceived(CefBrowser browser, CefFrame frame, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }
    }
}
