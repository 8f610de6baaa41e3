using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Threading;
using SELMELIO.Configuration;
using Xilium.CefGlue;
using Xunit;

namespace SELMELIO.Cef.Tests
{
    /// <summary>
    /// RenderProcessApp finds this handler through this MEF export. The test that composes handlers
    /// expects exactly one, so a second exported RenderProcessHandler in this assembly would break
    /// it.
    /// </summary>
    [Export(typeof(RenderProcessHandler))]
    public class BridgeHandler : RenderProcessHandler
    {
        public readonly List<string> Received = new List<string>();

        protected override Dictionary<string, object> GetJsFunctions()
        {
            return new Dictionary<string, object> { { "add", new Func<int, int, int>((a, b) => a + b) } };
        }

        protected override Dictionary<string, object[]> GetMultiJsFunctions()
        {
            return new Dictionary<string, object[]>
            {
                { "greet", new object[] { new Func<CefFrame, string, string, string>((frame, greeting, name) => greeting + " " + name + " on " + frame.Url), "Hello" } },
            };
        }

        protected override void ProcessBrowserData(string dataFromBrowser)
        {
            Received.Add(dataFromBrowser);
        }
    }

    public class CefTests
    {
        private static object Call(object target, string method, params object[] args)
        {
            // The method is looked up by name alone, so an overloaded non-public method would make
            // this lookup ambiguous.
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        [Fact]
        public void RenderAppComposesHandlersAndPutsTheirFunctionsOnThePage()
        {
            var handler = (InternalRenderProcessHandler)Call(new RenderProcessApp(), "GetRenderProcessHandler");
            var bridge = Assert.Single(handler.SubHandlers);
            Assert.IsType<BridgeHandler>(bridge);

            var browser = new CefBrowser();
            browser.MainFrame.Url = "http://127.0.0.1/page";
            var context = new CefV8Context(browser, browser.MainFrame);
            Call(handler, "OnContextCreated", browser, browser.MainFrame, context);

            var window = context.GetGlobal();
            // After the functions are registered, the V8 context is no longer entered: the handler
            // exits every context it enters.
            Assert.False(context.IsEntered);
            Assert.Equal(5, window.GetValue("add").ExecuteFunction(null, new[] { CefV8Value.CreateInt(2), CefV8Value.CreateInt(3) }).GetIntValue());
            Assert.Equal("Hello Ann on http://127.0.0.1/page",
                window.GetValue("greet").ExecuteFunction(null, new[] { CefV8Value.CreateString("Ann") }).GetStringValue());
        }

        [Fact]
        public void ProcessMessagesReachTheHandlersOnlyAsKeyAndBody()
        {
            var bridge = new BridgeHandler();
            var handler = new InternalRenderProcessHandler { SubHandlers = new List<RenderProcessHandler> { bridge } };
            var browser = new CefBrowser();

            var message = CefProcessMessage.Create("data");
            message.Arguments.SetString(0, "key");
            message.Arguments.SetString(1, "body");
            // The message is accepted only when its two arguments are both strings, key first and
            // body second.
            Assert.True((bool)Call(handler, "OnProcessMessageReceived", browser, browser.MainFrame, CefProcessId.Browser, message));

            var wrong = CefProcessMessage.Create("data");
            wrong.Arguments.SetString(0, "key");
            wrong.Arguments.SetInt(1, 3);
            // A non-string body makes the handler return false, and no sub-handler sees this
            // message.
            Assert.False((bool)Call(handler, "OnProcessMessageReceived", browser, browser.MainFrame, CefProcessId.Browser, wrong));

            // Sub-handlers receive only the body; the key never reaches them.
            Assert.Equal(new[] { "body" }, bridge.Received);
        }

        [Fact]
        public void StartsOnceWithTheConfiguredCacheAndRunsPostedWork()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                var store = new FileConfiguration();
                store.Load(Path.Combine(dir, "Configuration.json"), "");
                store["Cef.UserDataDirectory"] = Path.Combine(dir, "cache");
                store["Cef.FlashDataDirectory"] = Path.Combine(dir, "flash");
                // The configuration must be initialised before SingleStart, which reads the cache
                // and flash directories from it.
                ConfigManager.Init(store);

                Assert.Equal(1, BrowserProcessStartHelper.SingleStart());
                // Only the first call starts the runtime. Every later call returns -1.
                Assert.Equal(-1, BrowserProcessStartHelper.SingleStart());
                Assert.True(Directory.Exists(Path.Combine(dir, "cache")));
                Assert.Equal(8001, CefRuntime.Settings.RemoteDebuggingPort);
                Assert.Equal(Path.Combine(dir, "flash"), CefRuntime.CommandLine.GetSwitchValue("ppapi-flash-path"));

                using (var done = new ManualResetEventSlim())
                {
                    BrowserProcessStartHelper.PostTask(CefThreadId.UI, done.Set);
                    // The 5-second bound makes a stalled UI thread fail the test instead of
                    // hanging it.
                    Assert.True(done.Wait(5000));
                }
            }
            finally
            {
                // The runtime is shut down even after a failed assertion, and before the folder
                // holding its cache is deleted.
                BrowserProcessStartHelper.Shutdown();
                Directory.Delete(dir, true);
            }
        }
    }
}
