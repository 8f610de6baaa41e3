using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Models;
using SELMELIO.DataAnalytics.Platform;
using SELMELIO.DataAnalytics.Service;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.DataAnalytics.Utility;
using SELMELIO.LocalDB;
using Xunit;

namespace SELMELIO.DataAnalytics.Tests
{
    // One class: the tracker factory's settings are static, so these tests run one after another.
    public class DataAnalyticsTests
    {
        private class TestEnvironment : IEnvironmentProvider
        {
            public string GetDeviceId() { return "dev-1"; }
        }

        /// <summary>
        /// The analytics server on 127.0.0.1: names its /upload address, hands out token "t1" and
        /// takes uploads, keeping each request as "path token body".
        /// </summary>
        private class Server : IDisposable
        {
            private readonly HttpListener mListener = new HttpListener();
            public readonly BlockingCollection<string[]> Requests = new BlockingCollection<string[]>();
            public readonly ConcurrentQueue<string> Paths = new ConcurrentQueue<string>();
            public readonly string Url;

            public Server()
            {
                Url = "http://127.0.0.1:" + FreePort() + "/";
                mListener.Prefixes.Add(Url);
                mListener.Start();
                Task.Run(() =>
                {
                    while (mListener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = mListener.GetContext(); } catch { return; }
                        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        string path = ctx.Request.Url.AbsolutePath;
                        Paths.Enqueue(path + ctx.Request.Url.Query);
                        Requests.Add(new[] { path, ctx.Request.Headers["token"], body });
                        string reply = path == "/endpoint" ? "{\"result\":{\"url\":\"" + Url + "upload\"}}"
                                     : path == "/token" ? "{\"result\":{\"token\":\"t1\",\"expires_in\":3600}}"
                                     : "{\"errcode\":\"0\"}";
                        byte[] bytes = Encoding.UTF8.GetBytes(reply);
                        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        ctx.Response.Close();
                    }
                });
            }

            public string[] NextUpload()
            {
                string[] request;
                while (Requests.TryTake(out request, 15000))
                {
                    if (request[0] == "/upload")
                        return request;
                }
                throw new TimeoutException("no upload");
            }

            public void Dispose()
            {
                mListener.Close();
            }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static DefaultTrackerConfig NewConfig(string serverUrl)
        {
            string dir = Path.Combine(Path.GetTempPath(), "da_" + Path.GetRandomFileName());
            return new DefaultTrackerConfig
            {
                AppKey = "app-1", AppFolder = dir, ServerUrl = serverUrl, PostTimeout = 5000,
                MaxRecordCountWhenPost = 10, ClearDataDay = 7, SpinTimeSeconds = 10
            };
        }

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 150 && !done(); i++)
                Thread.Sleep(100);
            Assert.True(done());
        }

        [Fact]
        public void TrackerManagerPostsAnEventWithTheProductAndUserToTheServer()
        {
            using (var server = new Server())
            {
                var product = new ProductInfoProvider { ProductName = "ZalreMex", ActiveUser = "u1" };
                TrackerManager.Init(new TrackerFactory(NewConfig(server.Url), new TestEnvironment(), product), "Realtime", "Empty");
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200076", Passive = "res-1", FromPos = "Reader.DumpRes", Params = "p=1", Request = "http://x/api"
                });

                string[] upload = server.NextUpload();
                Assert.Equal("t1", upload[1]);
                var json = JObject.Parse(upload[2]);
                Assert.Equal("jx200076", (string)json["event_name"]);
                Assert.Equal("res-1", (string)json["title"]);
                Assert.Equal("Reader.DumpRes", (string)json["from"]);
                Assert.Equal("p=1", (string)json["custom_data"]);
                Assert.Equal("http://x/api", (string)json["link"]);
                Assert.Equal("u1", (string)json["uid"]);
                Assert.Equal("ZalreMex", (string)json["product_name"]);
                Assert.Equal(new[] { "/endpoint?appkey=app-1", "/token?appkey=app-1&device_id=dev-1", "/upload" }, server.Paths.ToArray());
            }
        }

        [Fact]
        public void EventsThatFailToPostAreStoredAndPostedInABatchBySqliteScanner()
        {
            // Nothing listens at first, so both events are kept in the database.
            var config = NewConfig("http://127.0.0.1:" + FreePort() + "/");
            var factory = new TrackerFactory(config, new TestEnvironment(), new ProductInfoProvider());
            IScanner scanner = factory.CreateScanner("Sqlite");
            ITracker tracker = factory.CreateTracker("Realtime");
            tracker.OnEvent(new EventActivity { ActionId = "a1" });
            tracker.OnEvent(new FullActivity { ActionId = "a2" });
            var service = new DataAnalyticsService(config.AppFolder);
            WaitFor(() => service.GetTrackerData(long.MaxValue, 10).Count == 2);

            using (var server = new Server())
            {
                config.ServerUrl = server.Url;
                scanner.Start();
                try
                {
                    var batch = JArray.Parse(server.NextUpload()[2]);
                    Assert.Equal(new[] { "a1", "a2" }, batch.Select(a => (string)a["event_name"]).ToArray());
                    WaitFor(() => service.GetTrackerData(long.MaxValue, 10).Count == 0);
                }
                finally
                {
                    scanner.Stop();
                }
            }
        }

        [Fact]
        public void SqliteScannerDeletesStoredDataOlderThanClearDataDayAndKeepsTheRest()
        {
            var config = NewConfig("http://127.0.0.1:" + FreePort() + "/");
            var factory = new TrackerFactory(config, new TestEnvironment(), new ProductInfoProvider());
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            using (var db = new SQLiteConnection(Path.Combine(config.AppFolder, "DataAnalytics.db")))
            {
                db.Insert(new TrackerData { Data = "{\"n\":\"old\"}", StartTime = now - 9 * 86400 });
                db.Insert(new TrackerData { Data = "{\"n\":\"new\"}", StartTime = now - 6 * 86400 });
            }
            // A spin time of 0 scans at the ten-second minimum.
            config.SpinTimeSeconds = 0;
            IScanner scanner = factory.CreateScanner("Sqlite");
            scanner.Start();
            try
            {
                var service = new DataAnalyticsService(config.AppFolder);
                WaitFor(() => service.GetTrackerData(long.MaxValue, 10).Count == 1);
                Assert.Equal("{\"n\":\"new\"}", service.GetTrackerData(long.MaxValue, 10)[0].Data);
            }
            finally
            {
                scanner.Stop();
            }
            // Stop ends the scanner's thread.
            var thread = (Thread)scanner.GetType().GetField("mThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scanner);
            Assert.True(thread.Join(5000));
        }

        [Fact]
        public void DefaultScannerKeepsAndLogsAnExpiredDataFolderItCannotDelete()
        {
            var config = NewConfig("http://127.0.0.1:" + FreePort() + "/");
            IScanner scanner = new TrackerFactory(config, new TestEnvironment(), new ProductInfoProvider()).CreateScanner("Default");
            // An expired data folder holding a subfolder, which the folder's delete does not remove.
            // (Mono reads a creation time as the earlier of the change and write times.)
            string expired = Path.Combine(config.AppFolder, "DataAnalytics", "20200101");
            Directory.CreateDirectory(Path.Combine(expired, "sub"));
            Directory.SetCreationTime(expired, DateTime.Now.AddDays(-30));
            Directory.SetLastWriteTime(expired, DateTime.Now.AddDays(-30));

            // The scan timer's callback.
            scanner.GetType().GetMethod("ScanData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scanner, new object[] { null });

            Assert.True(Directory.Exists(expired));
            string log = Path.Combine(config.AppFolder + "\\EliminationData", DateTime.Now.ToString("yyyyMMdd"), "DataAnalytics.log");
            Assert.Contains("20200101", File.ReadAllText(log));
        }

        [Fact]
        public void TheDeviceIdTextIsKeptAesEncryptedAndReadBack()
        {
            string json = "{\"IdValue\":\"" + Guid.NewGuid() + "\"}";

            string stored = Base64StringHelper.StringEncrypt(json);

            Assert.DoesNotContain("IdValue", Base64StringHelper.Decode(stored));
            Assert.Equal(json, Base64StringHelper.StringDecrypt(stored));
            Assert.Equal("设备", Base64StringHelper.Decode(Base64StringHelper.Encode("设备")));
        }

        [Fact]
        public void InterProcessLockerRunsTheActionOnlyOnceTheLockFileIsFree()
        {
            string lockFile = Path.Combine(Path.GetTempPath(), "da_" + Path.GetRandomFileName() + ".lock");
            int running = 0, maxRunning = 0, done = 0;
            Action action = () =>
            {
                maxRunning = Math.Max(maxRunning, Interlocked.Increment(ref running));
                Thread.Sleep(200);
                Interlocked.Decrement(ref running);
                Interlocked.Increment(ref done);
            };

            Task first, second;
            // Another holder of the lock file keeps both actions waiting.
            using (File.Open(lockFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                first = Task.Run(() => InterProcessLocker.Execute(lockFile, action));
                second = Task.Run(() => InterProcessLocker.Execute(lockFile, action));
                Thread.Sleep(500);
                Assert.Equal(0, done);
            }
            Assert.True(Task.WaitAll(new[] { first, second }, 10000));
            Assert.Equal(2, done);
            Assert.Equal(1, maxRunning);
            Assert.False(File.Exists(lockFile));
        }

        [Fact]
        public void InterProcessLockerHoldsTheLockFileWhileTheActionRuns()
        {
            string lockFile = Path.Combine(Path.GetTempPath(), "da_" + Path.GetRandomFileName() + ".lock");
            bool held = false;

            // Another process opens the lock file as Execute does; it must not get it meanwhile.
            InterProcessLocker.Execute(lockFile, () =>
            {
                try { File.Open(lockFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close(); }
                catch (IOException) { held = true; }
            });

            Assert.True(held);
            Assert.False(File.Exists(lockFile));
        }
    }
}
