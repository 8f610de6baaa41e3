using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using SELMELIO.Models;
using SELMELIO.Security;
using SELMELIO.SelvaRa.Common;
using lantevan.sdk.utility.Paramter;
using Xunit;

namespace lantevan.sdk.utility.Tests
{
    /// <summary>
    /// A server on 127.0.0.1: each test answers its own path with a handler.
    /// </summary>
    public class LocalServer : IDisposable
    {
        public readonly string Url;
        /// <summary>
        /// A concurrent dictionary because tests set handlers while request threads read them.
        /// </summary>
        public readonly ConcurrentDictionary<string, Action<HttpListenerContext>> Handlers = new ConcurrentDictionary<string, Action<HttpListenerContext>>();
        private readonly HttpListener mListener = new HttpListener();

        public LocalServer()
        {
            // The program's app.config values the transfers read: the test host reads no config of
            // this assembly, so its config system is wrapped to answer them.
            TestConfigSystem.Install(new System.Collections.Specialized.NameValueCollection
            {
                { "DataTransmissionSecretKey", "test-transfer-key" },
                { "DataTransmissionUserToken", "test-user-token" }
            });
            // Port 0 makes the system pick a free loopback port; the TcpListener is stopped only
            // so HttpListener can take that port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            mListener.Prefixes.Add(Url);
            mListener.Start();
            // Any exception from GetContext, as when Dispose closes the listener, ends this accept
            // loop.
            new Thread(() =>
            {
                while (mListener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = mListener.GetContext(); } catch { return; }
                    // Each request runs on its own thread, so a handler that blocks (the upload
                    // gate) holds up no other request.
                    new Thread(() =>
                    {
                        Action<HttpListenerContext> handler;
                        // Handlers are keyed by absolute path, so the query string never changes
                        // which handler answers; an unknown path gets 404.
                        if (Handlers.TryGetValue(context.Request.Url.AbsolutePath, out handler))
                            handler(context);
                        else
                            context.Response.StatusCode = 404;
                        // Close can throw after a handler has aborted the response, as the cut-off
                        // download does; that is ignored.
                        try { context.Response.Close(); } catch { }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            // Each fixture gets its own fresh system config file path, so tests start without any
            // saved system config.
            SystemConfigHelper.SystemConfigPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
        }

        public static void Write(HttpListenerContext context, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        public static byte[] ReadBody(HttpListenerContext context)
        {
            using (var memory = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }

    public class HttpHelperTests : IClassFixture<LocalServer>
    {
        private readonly LocalServer mServer;

        public HttpHelperTests(LocalServer server)
        {
            mServer = server;
        }

        [Fact]
        public void GetSendsTheDefaultSkeyAndReturnsTheBody()
        {
            string skey = null;
            mServer.Handlers["/get"] = c => { skey = c.Request.Headers["skey"]; LocalServer.Write(c, "hello"); };

            Assert.Equal("hello", HttpHelper.HttpGet(mServer.Url + "get"));
            Assert.Equal(SecurityConst.SecurityKey, skey);
        }

        [Fact]
        public void PostSignsItsParametersWithTheUrl()
        {
            string body = null;
            mServer.Handlers["/post"] = c => { body = Encoding.UTF8.GetString(LocalServer.ReadBody(c)); LocalServer.Write(c, "ok"); };

            string reply = HttpHelper.HttpPost(mServer.Url + "post", new Dictionary<string, string> { { "bookId", "b 1" } }, 10000, "my-skey");

            Assert.Equal("ok", reply);
            // The parameters follow the '?' in the body and are read as a query string.
            var query = HttpUtility.ParseQueryString(body.Substring(body.IndexOf('?') + 1));
            Assert.Equal("b 1", query["bookId"]);
            // Sign is left out because it is computed over the other parameters and the URL.
            var signed = query.AllKeys.Where(k => k != "sign").ToDictionary(k => k, k => query.GetValues(k)[0]);
            Assert.Equal(signed.GetSortMD5(mServer.Url + "post", true), query["sign"]);
            Assert.True(signed.ContainsKey(EventBackConstant.HttpHelper.MESSAGETIME));
            Assert.True(signed.ContainsKey(EventBackConstant.HttpHelper.CLIENT_VERSION));
        }

        [Fact]
        public void ServerTimeIsFetchedAndRepliesSignedForItsDayAreChecked()
        {
            DateTime serverTime = new DateTime(2024, 3, 17, 10, 0, 0);
            mServer.Handlers["/time"] = c => LocalServer.Write(c,
                XxteaHelper.XxTeaEncryptBase64StringToString(serverTime.ToString("yyyy-MM-dd HH:mm:ss"), BaseDataHelper.SKEY));
            SystemConfigHelper.GetServerNowDateTimeUrl = mServer.Url + "time";

            HttpHelper.GetServerTime();
            // GetServerTime returns before the value arrives; poll up to 100 × 50 ms = 5 s for
            // SERVERDATETIME to leave "".
            for (int i = 0; i < 100 && BaseDataHelper.SERVERDATETIME == ""; i++)
                Thread.Sleep(50);

            Assert.StartsWith("2024-03-17 10:00", BaseDataHelper.CURRENTSERVERDATETIME);
            // A reply is accepted only if it decrypts to VALID_STATUS with the server day as key:
            // "17" for March 17 passes, "16" fails, and so do a wrong plaintext and non-Base64
            // text.
            Assert.True(HttpHelper.CheckServerResponseData(XxteaHelper.XxTeaEncryptBase64StringToString(SignHelper.VALID_STATUS, "17"), ""));
            Assert.False(HttpHelper.CheckServerResponseData(XxteaHelper.XxTeaEncryptBase64StringToString(SignHelper.VALID_STATUS, "16"), ""));
            Assert.False(HttpHelper.CheckServerResponseData(XxteaHelper.XxTeaEncryptBase64StringToString("tampered", "17"), ""));
            Assert.False(HttpHelper.CheckServerResponseData("not base64!", ""));
        }

        [Fact]
        public void DownloadCutOffIsContinuedFromWhereItStopped()
        {
            // 100 × 1024 = 102400 bytes of a varying pattern, so bytes written at the wrong offset
            // fail the final comparison.
            byte[] content = Enumerable.Range(0, 100 * 1024).Select(i => (byte)(i * 7)).ToArray();
            int requests = 0;
            string range = null;
            mServer.Handlers["/file.zip"] = c =>
            {
                // First request: announce the full length, send 40 KiB, then abort so the client
                // sees a cut connection.
                if (Interlocked.Increment(ref requests) == 1)
                {
                    c.Response.ContentLength64 = content.Length;
                    c.Response.OutputStream.Write(content, 0, 40 * 1024);
                    c.Response.OutputStream.Flush();
                    c.Response.Abort();
                    return;
                }
                range = c.Request.Headers["Range"];
                // The resume request must carry "bytes=N-"; the reply is 206 with everything from
                // N on.
                int from = int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
                c.Response.StatusCode = 206;
                c.Response.ContentLength64 = content.Length - from;
                c.Response.OutputStream.Write(content, from, content.Length - from);
            };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            var file = new TransferFileModel { TransferUrl = mServer.Url + "file.zip", SavePath = path, IsOverride = true };

            bool first;
            // The cut-off may surface as false or as an exception; both count as a failed first
            // download.
            try { first = new HttpHelper().HttpDownFile(file); } catch (Exception) { first = false; }
            Assert.False(first);
            long cut = new FileInfo(path).Length;
            // Part of the file was kept; the second call must resume from exactly this length, as
            // the Range check shows.
            Assert.InRange(cut, 1, content.Length - 1);

            Assert.True(new HttpHelper().HttpDownFile(file));
            Assert.Equal("bytes=" + cut + "-", range);
            Assert.Equal(content, File.ReadAllBytes(path));
        }
    }
}
