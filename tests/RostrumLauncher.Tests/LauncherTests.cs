using Newtonsoft.Json;
using RostrumLauncher.Models;
using RostrumLauncher.Models.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace RostrumLauncher.Tests
{
    public class LauncherTests
    {
        // Serves one answer per request on 127.0.0.1 and records the request URLs.
        private sealed class LocalServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Prefix;
            public readonly List<string> Requests = new List<string>();

            public LocalServer(int status, byte[] body)
            {
                // Asking the OS for port 0 gives a free port. The probe is stopped at once so
                // HttpListener can bind the same port under its own prefix.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Prefix = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(Prefix);
                listener.Start();
                // This is a background thread so a GetContext that is still waiting cannot keep
                // the test process alive. Dispose closes the listener, GetContext then throws, and
                // the empty catch ends the loop.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var ctx = listener.GetContext();
                            // The server thread adds to the list while the test thread reads it,
                            // so both sides go through this lock.
                            lock (Requests) Requests.Add(ctx.Request.Url.PathAndQuery);
                            ctx.Response.StatusCode = status;
                            // The length is set before any body bytes are written, because the
                            // response headers are sent on the first write.
                            ctx.Response.ContentLength64 = body.Length;
                            ctx.Response.OutputStream.Write(body, 0, body.Length);
                            ctx.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { listener.Close(); }
        }

        /// <summary>
        /// ReadArgs receives both the split arguments and the raw command line. When the second
        /// array is omitted, the arguments stand in for the command line.
        /// </summary>
        private static (string openType, string openData) Read(string[] args, string[] commandLine = null)
        {
            string openType = string.Empty, openData = string.Empty;
            Program.ReadArgs(args, commandLine ?? args, ref openType, ref openData);
            return (openType, openData);
        }

        [Fact]
        public void Arguments_GiveUpdateRequestLinkOrPlainData()
        {
            // With two arguments and "update" second, the first argument becomes openType.
            Assert.Equal(("12", ""), Read(new[] { "12", "update" }));
            // The split argument has lost its quotes, so the link data is taken from the raw
            // command line. The scheme and the trailing slash are removed, leaving {"id":3}.
            Assert.Equal(("", "{\"id\":3}"), Read(new[] { "gepclient3.0://{id:3}/" }, new[] { "RostrumLauncher.exe", "gepclient3.0://{\"id\":3}/" }));
            Assert.Equal(("", "book.json"), Read(new[] { "book.json" }));
            // Neither a second argument other than "update" nor three arguments set anything.
            Assert.Equal(("", ""), Read(new[] { "12", "other" }));
            Assert.Equal(("", ""), Read(new[] { "a", "b", "c" }));
        }

        [Fact]
        public void VersionReply_GivesUpdateDecision()
        {
            string reply = "{\"Data\":{\"IfUpdate\":1,\"IsMandatory\":1,\"IfIncremental\":0"
                + ",\"DownloadMes\":[{\"DownloadLink\":\"http://127.0.0.1/p.exe\",\"TargetVersion\":\"3.1.0\",\"TargetNumber\":31,\"UpdateDescribe\":\"fixes\"}]}}";
            using (var server = new LocalServer(200, Encoding.UTF8.GetBytes(reply)))
            {
                // UpdateApiUrl is static, so each test sets it before its own request.
                HttpReqM.UpdateApiUrl = server.Prefix + "api/version";
                Assert.True(new HttpReqM().GetVersionInfo(out string json, 30));
                // The version number passed to GetVersionInfo goes out as the sourceNumber query
                // value.
                Assert.Equal("/api/version?sourceNumber=30", server.Requests.Single());

                // As MainWinViewModel.GetUploadData and CheckForUpdates read the reply.
                VersionInfo vInfo = JsonConvert.DeserializeObject<VersionInfo>(json);
                Assert.Equal(1, vInfo.Data.IfUpdate);
                // The joined flags read "10": the update is mandatory and not incremental.
                Assert.Equal("10", vInfo.Data.IsMandatory.ToString() + vInfo.Data.IfIncremental.ToString());
                VersionInfo.DLM dlm = vInfo.Data.DownloadMes.Single();
                Assert.Equal(("http://127.0.0.1/p.exe", "3.1.0", 31, "fixes"), (dlm.DownloadLink, dlm.TargetVersion, dlm.TargetNumber, dlm.UpdateDescribe));
            }
        }

        [Fact]
        public void VersionRequest_FailsOnServerError()
        {
            using (var server = new LocalServer(500, new byte[0]))
            {
                HttpReqM.UpdateApiUrl = server.Prefix;
                Assert.False(new HttpReqM().GetVersionInfo(out string json, 1));
                // On a failed request json is an empty string, not null.
                Assert.Equal(string.Empty, json);
            }
        }

        [Fact]
        public void PatchDownload_WritesFileAndReportsProgress()
        {
            // The bytes repeat 0 to 255, so a shifted, repeated or truncated write fails the
            // comparison.
            byte[] patch = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
            string dir = Path.Combine(Path.GetTempPath(), "rl-" + Guid.NewGuid().ToString("N"));
            string path = Path.Combine(dir, "Packages", "3.1.0-pacth.exe");
            // The launcher creates Cache\Packages (DeletealFile) before it downloads.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var progress = new List<int>();
            try
            {
                using (var server = new LocalServer(200, patch))
                {
                    Assert.True(new PackageDownloader(server.Prefix + "p.exe", path, progress.Add).Start());
                    Assert.Equal("/p.exe", server.Requests.Single());
                }
                Assert.Equal(patch, File.ReadAllBytes(path));
                Assert.Equal(100, progress.Last());
                // Progress ends at 100 and never goes backwards.
                Assert.Equal(progress.OrderBy(p => p), progress);

                using (var server = new LocalServer(404, new byte[0]))
                    Assert.False(new PackageDownloader(server.Prefix + "missing.exe", path, progress.Add).Start());
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
