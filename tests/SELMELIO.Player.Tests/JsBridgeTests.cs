using System.Collections.Generic;
using SELMELIO.Player;
using SELMELIO.Player.Web;
using Xilium.CefGlue;
using Xilium.CefGlue.Wrapper;
using Xunit;

namespace SELMELIO.Player.Tests
{
    public class JsBridgeTests
    {
        private class Answer : CefMessageRouterBrowserSide.Callback
        {
            public string Response;
            public string Error;

            public override void Success(string response) { Response = response; }

            public override void Failure(int errorCode, string errorMessage) { Error = errorMessage; }
        }

        private static Answer Query(object target, string request, out bool handled)
        {
            var router = new CefMessageRouterBrowserSide(new CefMessageRouterConfig());
            router.AddHandler(new XCMessageHandler(target), false);
            var answer = new Answer();
            var browser = new CefBrowser();
            handled = router.OnQuery(browser, browser.MainFrame, 1, request, false, answer);
            return answer;
        }

        [Fact]
        public void PageCallsReachThePlayerByName()
        {
            var calls = new List<string>();
            var jsEvent = new PlayerJsEvent
            {
                LoadFinished = (type, count) => calls.Add("load " + type + " " + count),
                GGBSaved = (ggb, png) => calls.Add("ggb " + ggb + " " + png),
            };

            bool handled;
            // A page's arguments object serialises with numbered keys.
            var answer = Query(jsEvent, "{\"name\":\"loadFinish\",\"type\":\"callByName\",\"param\":\"{\\\"0\\\":1,\\\"1\\\":12}\"}", out handled);
            Assert.True(handled);
            Assert.Equal(string.Empty, answer.Response);

            Query(jsEvent, "{\"name\":\"savegGB\",\"type\":\"callByName\",\"param\":\"[\\\"R0dC\\\",\\\"iVBO\\\"]\"}", out handled);
            Assert.Equal(new[] { "load 1 12", "ggb R0dC iVBO" }, calls);
        }

        [Fact]
        public void UnknownCallsFailAndOtherQueriesPassOn()
        {
            bool handled;
            var answer = Query(new PlayerJsEvent(), "{\"name\":\"jshandshake\",\"type\":\"callByName\",\"param\":\"{}\"}", out handled);
            Assert.True(handled);
            Assert.Null(answer.Response);
            Assert.Contains("jshandshake", answer.Error);

            Query(new PlayerJsEvent(), "{\"name\":\"loadFinish\",\"type\":\"other\"}", out handled);
            Assert.False(handled);
            Query(new PlayerJsEvent(), "not json", out handled);
            Assert.False(handled);
        }
    }
}
