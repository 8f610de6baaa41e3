using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using lantevan.Brivenex;
using SELMELIO.Configuration;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.Brivenex.Tests
{
    /// <summary>
    /// The courseware service on 127.0.0.1, one for the test run: the module reads its address
    /// (brivenexApi) from the settings store once. Each test answers its own paths.
    /// </summary>
    public static class CoursewareServer
    {
        /// <summary>
        /// This id becomes LoginUserId and is sent as _uid_.
        /// </summary>
        public const string UserId = "teacher1";
        public static readonly string Url;
        public static readonly string Api;
        public static readonly ConcurrentDictionary<string, Action<HttpListenerContext>> Handlers = new ConcurrentDictionary<string, Action<HttpListenerContext>>();
        private static readonly HttpListener Listener = new HttpListener();

        /// <summary>
        /// A static constructor runs once per test run. Ensure exists to trigger it before the
        /// module reads its settings.
        /// </summary>
        static CoursewareServer()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            Api = Url + "api/";
            Listener.Prefixes.Add(Url);
            Listener.Start();
            new Thread(() =>
            {
                while (Listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = Listener.GetContext(); } catch { return; }
                    // Each request runs on its own thread, so a handler that is still reading or
                    // writing does not hold up requests that overlap it.
                    new Thread(() =>
                    {
                        Action<HttpListenerContext> handler;
                        // Unknown paths get 404. A handler only writes; the response is closed
                        // here after it returns.
                        if (Handlers.TryGetValue(context.Request.Url.AbsolutePath, out handler))
                            handler(context);
                        else
                            context.Response.StatusCode = 404;
                        try { context.Response.Close(); } catch { }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();

            // The host's part: the settings store with the service's address, and tracking.
            var settings = new FileConfiguration();
            // A new settings file in the temp folder keeps values from earlier runs out.
            settings.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"), "");
            // The module reads brivenexApi once, so it must be set before the module's first call.
            settings.AddOrUpdateValue("brivenexApi", Api);
            settings.AddOrUpdateValue("ProductId", "7");
            ConfigManager.Init(settings);
            // Tracking is set up with the factory's empty tracker and scanner, and the app folder
            // is the temp folder.
            TrackerManager.Init(new TrackerFactory(new DefaultTrackerConfig { AppFolder = Path.GetTempPath() }), TrackerFactory.EmptyTrackerName, TrackerFactory.EmptyScannerName);
            CommonParamter.Instance.LoginUserId = UserId;
        }

        /// <summary>
        /// Starts the server (and the settings) before the module's first call.
        /// </summary>
        public static void Ensure()
        {
        }

        public static void Write(HttpListenerContext context, string text)
        {
            var data = Encoding.UTF8.GetBytes(text);
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        public static byte[] ReadBody(HttpListenerContext context)
        {
            using (var memory = new MemoryStream())
            {
                // The request stream can be read only once, so a handler reads the body through
                // this at most once.
                context.Request.InputStream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
