using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Xilium.CefGlue;
using Xilium.CefGlue.Wrapper;

namespace SELMELIO.Cef
{
    /// <summary>
    /// This class is handler which handles running interface on renderer process, such as injecting JS to it.
    /// </summary>
    internal class InternalRenderProcessHandler : CefRenderProcessHandler            
    {
        /// <summary>
        /// the handlers of render behaivior, they can change settings of web-site on renderer process, for example add cookie, change UI or etc.
        /// </summary>
        public List<RenderProcessHandler> SubHandlers;

        /// <summary>
        /// Switch read by nothing in this class; the static constructor always sets it to true, and
        /// the private setter keeps other types from changing it.
        /// </summary>
        internal static bool DumpProcessMessages { get; private set;}
        internal CefMessageRouterRendererSide MessageRouter { get; private set; }

        static InternalRenderProcessHandler()
        {
            DumpProcessMessages = true;
        }

        public InternalRenderProcessHandler()
        {
            this.MessageRouter = new CefMessageRouterRendererSide(new CefMessageRouterConfig());
        }

        /// <summary>
        /// This method is called after browser instance is created.
        /// </summary>
        /// <param name="browser">Browser instance which is created.</param>
        /// <param name="frame">Browser frame on the browser instance.</param>
        /// <param name="context">Context in JavaScript written in the webpage in the browser instance.</param>
        protected override void OnContextCreated(CefBrowser browser, CefFrame frame, CefV8Context context)
        {
            base.OnContextCreated(browser, frame, context);

            // The context must be entered before its global object can be read and values created
            // in it; the finally below always exits it, even if a handler throws.
            context.Enter();
            try
            {
                var window = context.GetGlobal();

                SubHandlers.ForEach(obj =>
                {
                    // The handler methods are protected, so they are reached by reflection; a
                    // renamed or re-signatured base method makes GetMethod return null and this
                    // call throw.
                    var jsfunctions = (Dictionary<string, object>)typeof(RenderProcessHandler)
                        .GetMethod("GetJsFunctions", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(obj, null);
                    // The base implementation returns null, which means the handler exposes no
                    // single functions.
                    if (jsfunctions != null)
                    {
                        foreach (var jsfuc in jsfunctions)
                        {
                            // Each entry becomes a property on window under its key; when two
                            // handlers use the same key, the one later in SubHandlers wins.
                            window.SetValue(jsfuc.Key, CefV8Value.CreateFunction(jsfuc.Key, new JSFunctionHandler(jsfuc.Value)), CefV8PropertyAttribute.None);
                        }
                    }

                    var multiJsFunctions = (Dictionary<string, object[]>)typeof(RenderProcessHandler)
                        .GetMethod("GetMultiJsFunctions", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(obj, null);
                    if (multiJsFunctions != null)
                    {
                        foreach (var js in multiJsFunctions)
                        {
                            // The browser and frame are passed along so these functions stay tied
                            // to the page that created them.
                            window.SetValue(js.Key, CefV8Value.CreateFunction(js.Key, new JSMultiFunctionHandler(js.Key, js.Value, browser, frame)), CefV8PropertyAttribute.None);
                        }
                    }
                });

            }
            finally
            {
                context.Exit();
            }

            // The router is told after our functions are set and the context has been exited,
            // which leaves its own context handling apart from ours.
            this.MessageRouter.OnContextCreated(browser, frame, context);
        }


        /// <summary>
        /// This method is called after closing the browser.
        /// </summary>
        /// <param name="browser">CefBrowser instance, of course it is closing.</param>
        /// <param name="frame">CefFrame which is owned by the closing CefBrowser.</param>
        /// <param name="context">The context in JavaScript written in window system of CefBrowser.</param>
        protected override void OnContextReleased(CefBrowser browser, CefFrame frame, CefV8Context context)
        {
            base.OnContextReleased(browser, frame, context);

            this.MessageRouter.OnContextReleased(browser, frame, context);
        }

        /// <summary>
        /// This method is called after creating browser.
        /// This method doesn't seem to be called without setting CefBrowser to DevTool mode. Very confusing.
        /// [see also. issue]http://code.google.com/p/chromiumembedded/issues/detail?id=191
        /// </summary>
        /// <param name="browser">CefBrowser instance being on renderer process.</param>
        /// <param name="extraInfo">Additional infomration on creating browser instance.</param>
        protected override void OnBrowserCreated(CefBrowser browser, CefDictionaryValue extraInfo)
        {
            base.OnBrowserCreated(browser, extraInfo);
        }

        /// <summary>
        /// Process message which is sent from browser process, to process renderer function.
        /// </summary>
        /// <param name="browser">CefBrowser instance processing interface.</param>
        /// <param name="frame">CefFrame owned by the CefBrowser.</param>
        /// <param name="sourceProcess"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected override bool OnProcessMessageReceived(CefBrowser browser, CefFrame frame, CefProcessId sourceProcess, CefProcessMessage message)
        {
            // Router messages are handled first; only a message the router did not claim reaches
            // the sub handlers.
            var res = this.MessageRouter.OnProcessMessageReceived(browser, frame, sourceProcess, message);
            if (res)
            {
                return res;
            }

            var argList = message.Arguments;
            // A message is ours only when it has a string key at index 0 and a string body at
            // index 1; anything else is left unhandled by returning false.
            if (argList == null || argList.Count < 2)
            {
                return false;
            }
            if (argList.GetValueType(0) != CefValueType.String || argList.GetValueType(1) != CefValueType.String)
            {
                return false;
            }

            var fromBrowserDataKey = argList.GetString(0);
            var fromBrowserDataBody = argList.GetString(1);

            // Every sub handler gets the body, whatever the key; an exception thrown by one stops
            // the rest.
            SubHandlers.ForEach(obj => typeof(RenderProcessHandler)
                .GetMethod("ProcessBrowserData", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(obj, new object[] { fromBrowserDataBody }));

            // Claimed as handled even when no handler used the data.
            return true;
        }

        /// <summary>
        /// Called after calling CefInitialize which is called after BrowserProcess.
        /// </summary>
        protected override void OnWebKitInitialized()
        {
            base.OnWebKitInitialized();

            // SubHandlers has to be set before this runs, or the call throws.
            SubHandlers.ForEach(obj => obj.OnWebKitInitialized());
        }
    }
}
