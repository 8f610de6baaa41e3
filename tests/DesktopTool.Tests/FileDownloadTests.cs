using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace DesktopTool.Tests
{
    /// <summary>
    /// The download of a file a web page offers (FileDownload, behind the Downloader window),
    /// against a server on this machine that answers Range requests.
    /// </summary>
    public class FileDownloadTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        /// <summary>
        /// A pattern rather than zeros, so bytes written at a wrong offset show up when the file is
        /// compared with it.
        /// </summary>
        private readonly byte[] content = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray();
        /// <summary>
        /// Holds the Range header of each request, or null for none. It is locked because the
        /// serving thread adds to it.
        /// </summary>
        private readonly List<string> ranges = new List<string>();
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public FileDownloadTests()
        {
            // Port 0 lets the system pick a free port. It is released again so that HttpListener
            // can take it.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            Directory.CreateDirectory(folder);
            // Serve runs until Dispose closes the listener. GetContext then throws and the loop
            // returns.
            Task.Run(() => Serve());
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var response = context.Response;
                if (context.Request.Url.AbsolutePath != "/lesson.pdf" && context.Request.Url.AbsolutePath != "/plain.pdf")
                {
                    response.StatusCode = 404;
                    response.Close();
                    continue;
                }
                // plain.pdf is served by a server that ignores Range and always sends the whole file.
                string range = context.Request.Url.AbsolutePath == "/plain.pdf" ? null : context.Request.Headers["Range"];
                lock (ranges)
                    ranges.Add(range);
                // "bytes=4000-" gives 4000. Only the open-ended form is handled.
                int from = range == null ? 0 : int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
                if (range != null)
                {
                    response.StatusCode = 206;
                    // For from = 4000 this sends Content-Range "bytes 4000-9999/10000" and a
                    // 6000-byte body.
                    response.AddHeader("Content-Range", "bytes " + from + "-" + (content.Length - 1) + "/" + content.Length);
                }
                response.ContentLength64 = content.Length - from;
                // A paused or stopped download may drop the connection mid-body. The failure is
                // swallowed so the loop keeps serving.
                try
                {
                    response.OutputStream.Write(content, from, content.Length - from);
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void A_download_reports_its_progress_and_ends_as_the_file()
        {
            string file = Path.Combine(folder, "lesson.pdf");
            var progress = new List<int>();
            var flags = new List<OperationFlag>();
            // SReport receives the download's flags. Only Downloading is expected on a clean run.
            var download = new FileDownload(baseUrl + "lesson.pdf", file, progress.Add) { SReport = flags.Add };

            Assert.True(download.Start());

            Assert.Equal(content, File.ReadAllBytes(file));
            // No .downloading part may remain once the target is complete.
            Assert.False(File.Exists(file + ".downloading"));
            Assert.Equal(new[] { OperationFlag.Downloading }, flags);
            // Progress must come in more than two reports that never go down and end at 100.
            Assert.True(progress.Count > 2);
            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.Equal(100, progress.Last());
        }

        [Fact]
        public void A_partial_download_goes_on_from_where_it_stopped()
        {
            string file = Path.Combine(folder, "lesson.pdf");
            // A 4000-byte part already exists, so the download must ask for bytes=4000- and append
            // the rest.
            File.WriteAllBytes(file + ".downloading", content.Take(4000).ToArray());

            // DownloadFile returns a code. 0 means done; the tests below expect 6 when paused, 5
            // when stopped, 1 for no address and 2 for no remote file.
            int result = new FileDownload(baseUrl + "lesson.pdf", file, p => { }) { SReport = f => { } }.DownloadFile(baseUrl + "lesson.pdf", file);

            Assert.Equal(0, result);
            Assert.Equal(content, File.ReadAllBytes(file));
            Assert.Contains("bytes=4000-", ranges);
        }

        [Fact]
        public void A_resume_from_a_server_that_ignores_the_range_starts_the_file_again()
        {
            string file = Path.Combine(folder, "plain.pdf");
            // The part is 4000 bytes, but plain.pdf comes back whole with status 200. Appending
            // would give 14000 bytes, so the file must start again from zero.
            File.WriteAllBytes(file + ".downloading", content.Take(4000).ToArray());
            var progress = new List<int>();

            int result = new FileDownload(baseUrl + "plain.pdf", file, progress.Add) { SReport = f => { } }.DownloadFile(baseUrl + "plain.pdf", file);

            Assert.Equal(0, result);
            Assert.Equal(content, File.ReadAllBytes(file));
            Assert.Equal(100, progress.Max());
        }

        [Fact]
        public void A_paused_download_keeps_its_part_and_a_stopped_one_drops_it()
        {
            string file = Path.Combine(folder, "lesson.pdf");
            FileDownload paused = null;
            // The first progress report pauses the download, so it ends early with a part left on
            // disk.
            paused = new FileDownload(baseUrl + "lesson.pdf", file, p => paused.OpFlag = OperationFlag.Paused) { SReport = f => { } };

            Assert.Equal(6, paused.DownloadFile(baseUrl + "lesson.pdf", file));
            long kept = new FileInfo(file + ".downloading").Length;
            // Something was fetched but not all of it: between 1 and 9999 bytes.
            Assert.InRange(kept, 1, content.Length - 1);
            Assert.False(File.Exists(file));

            FileDownload stopped = null;
            // The stopped run first resumes from the kept part (checked by the range assertion
            // below), then deletes it.
            stopped = new FileDownload(baseUrl + "lesson.pdf", file, p => stopped.OpFlag = OperationFlag.Stoped) { SReport = f => { } };
            Assert.Equal(5, stopped.DownloadFile(baseUrl + "lesson.pdf", file));
            Assert.False(File.Exists(file + ".downloading"));
            Assert.Contains("bytes=" + kept + "-", ranges);
        }

        [Fact]
        public void Nothing_is_written_without_an_address_or_a_remote_file()
        {
            string file = Path.Combine(folder, "missing.pdf");
            var download = new FileDownload(baseUrl + "missing.pdf", file, p => { }) { SReport = f => { } };

            // An empty address gives 1 and a 404 gives 2. Neither leaves the target or a part
            // file.
            Assert.Equal(1, download.DownloadFile("", file));
            Assert.Equal(2, download.DownloadFile(baseUrl + "missing.pdf", file));
            Assert.False(File.Exists(file));
            Assert.False(File.Exists(file + ".downloading"));
            // Start reports false because the remote file is missing.
            Assert.False(download.Start());
        }
    }
}
