using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading.Tasks;
using DigiBook.SDK.Context;
using lantevan.sdk.reader.Tests;
using SELMELIO.CalveNix;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using Util.DB.Entity;
using Util.Http.Entity;
using Xunit;

namespace DigiBook.SDK.Context.Tests
{
    /// <summary>
    /// The textbook shelf's data: the shelves from the book server, book downloads where the
    /// reader opens them, and the book lists the web pages ask for, against a server on this
    /// machine (and the reader's book info from WebServerUrl, a second one).
    /// </summary>
    public class DigiSDKContextTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        private readonly List<string> requests = new List<string>();
        private readonly Dictionary<string, string> replies = new Dictionary<string, string>();
        private readonly byte[] bookFile = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly CoreTestHost readerServer = new CoreTestHost();
        private readonly SQLiteConnection readerDb;

        /// <summary>
        /// DigiSDKContext, SdkConstants and SQLiteHelper are static. Each test points them at its
        /// own server, folder and database and logs in as t1 with token tok-1.
        /// </summary>
        public DigiSDKContextTests()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            baseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            // ServerUrl ends in /api, so the keys in replies start with /api.
            DigiSDKContext.ServerUrl = baseUrl + "/api";
            Directory.CreateDirectory(folder);
            SdkConstants.SdkDirectory = folder;
            readerDb = new SQLiteConnection(Path.Combine(folder, "reader.s3db"));
            SQLiteHelper.SqliteConn = readerDb;
            DigiSDKContext.InternalLogin(new Account { Uuid = "t1", Token = "tok-1" });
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
                string path = context.Request.Url.AbsolutePath;
                // Each request is kept as path and query plus its Token header, e.g.
                // "/api/book/store tok-1".
                lock (requests)
                    requests.Add(context.Request.Url.PathAndQuery + " " + context.Request.Headers["Token"]);
                byte[] bytes;
                string reply;
                // Only /files/b1.pdf serves the book. Other paths answer from replies or with 404.
                if (path == "/files/b1.pdf")
                    bytes = bookFile;
                else if (replies.TryGetValue(path, out reply))
                    bytes = Encoding.UTF8.GetBytes(reply);
                else
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// The reader's book info and chapters for id come from readerServer, not from the book
        /// server, so they never appear in requests.
        /// </summary>
        private void ServeReaderInfo(string id)
        {
            // The download test later checks ex_booke "90" through BookE.
            readerServer.SetText("/api/v2/product_transfers/" + id + "/json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"id\":\"" + id + "\",\"name\":\"Book\",\"ex_books\":\"2\",\"ex_booke\":\"90\",\"ex_pages\":\"1\"}}");
            readerServer.SetText("/api/v2/product_transfers/" + id + "/chapters", "{\"_APP_RESULT_OPT_CODE\":110,\"chapterList\":[{\"id\":\"c1\",\"name\":\"Unit\",\"tb_id\":\"" + id + "\",\"pid\":\"0\"}]}");
        }

        public void Dispose()
        {
            listener.Close();
            readerServer.Dispose();
            readerDb.Close();
            // The helper's connection is static. Clearing it keeps a closed connection from
            // reaching the next test.
            SQLiteHelper.SqliteConn = null;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void A_shelf_lists_its_books_with_those_on_this_machine_finished()
        {
            // b1 has a file URL and b2 has none.
            replies["/api/book/store"] = "{\"code\":0,\"data\":[{\"uuid\":\"b1\",\"name\":\"语文\",\"fileUrl\":\"" + baseUrl + "/files/b1.pdf\"},{\"uuid\":\"b2\",\"name\":\"数学\"}]}";
            string file = DigiSDKContext.LocalFileOf(new Book { Uuid = "b1" });
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A complete copy of b1 sits where the shelf looks for it. So b1 must list as finished
            // and b2 as not_download.
            File.WriteAllBytes(file, bookFile);
            var listed = new TaskCompletionSource<object>();
            // The event's sender is the book list. The first time the event is raised, it
            // completes the task.
            EventHandler changed = (s, e) => listed.TrySetResult(s);
            DigiSDKContext.SDKBookListChangedEvent += changed;
            try
            {
                DigiSDKContext.SwitchBookShelf(BookShelfType.GEPBookShelf);
                // The shelf is listed asynchronously. The test waits up to ten seconds.
                Assert.True(listed.Task.Wait(10000));
            }
            finally
            {
                DigiSDKContext.SDKBookListChangedEvent -= changed;
            }

            var books = (ObservableCollection<Book>)listed.Task.Result;
            Assert.Same(DigiSDKContext.Books, books);
            Assert.Equal(new[] { "finished", "not_download" }, books.Select(b => b.Status));
            // Exactly one request must be made, and it carries the login's token.
            Assert.Equal("/api/book/store tok-1", requests.Single());
        }

        [Fact]
        public void A_recommended_book_downloads_where_the_reader_opens_it_telling_its_progress()
        {
            ServeReaderInfo("b1");
            var book = new Book { Uuid = "b1", Name = "语文", FileUrl = baseUrl + "/files/b1.pdf" };
            var states = new List<string>();
            var percentages = new List<double>();
            DLStatusCallback callback = (id, args) => { lock (states) states.Add(id + ":" + args.status); };
            EventHandler progress = (s, e) => percentages.Add(((Book)s).Percentage);
            DigiSDKContext.RegisterDLStatusCallback(callback);
            DigiSDKContext.SDKUpdatePercentageEvent += progress;
            try
            {
                // DownloadBook returns only after the file is in place and its info is stored, so
                // the checks below need no wait.
                Assert.True(DigiSDKContext.DownloadBook(book));
            }
            finally
            {
                DigiSDKContext.SDKUpdatePercentageEvent -= progress;
            }

            // The reader opens <id>.pipdf of the first of its book folders that has it, with the
            // pages of its textbooks table.
            string file = SdkConstants.PdfFolders.Keys.Select(f => Path.Combine(LantevanPathHelper.GetAesEncPath(f, "b1"), "b1" + SdkConstants.PDF_SUFFIX)).First(File.Exists);
            Assert.Equal(bookFile, File.ReadAllBytes(file));
            // BookE comes from ex_booke in the reader info served above.
            Assert.Equal("90", new TextbooksDataAccess().GetTexbooksInfoByID("b1").BookE);
            Assert.False(File.Exists(file + ".downloading"));
            Assert.Equal("finished", book.Status);
            Assert.Equal("b1:downloading", states.First());
            Assert.Equal("b1:finished", states.Last());
            Assert.NotEmpty(percentages);
            // The reported percentages must never go down.
            Assert.Equal(percentages.OrderBy(p => p), percentages);
        }

        [Fact]
        public void A_book_that_cannot_be_fetched_fails_and_the_user_is_told()
        {
            // No reader info is served for b4. It fails before the book server is asked for
            // anything, which the empty requests list proves.
            Assert.False(DigiSDKContext.DownloadBook(new Book { Uuid = "b4", FileUrl = baseUrl + "/files/b1.pdf" }));
            Assert.Empty(requests);
            ServeReaderInfo("b3");
            // missing.pdf answers 404, so this download fails after its reader info is fetched.
            var book = new Book { Uuid = "b3", Name = "英语", FileUrl = baseUrl + "/files/missing.pdf" };
            string notice = null;
            EventHandler notify = (s, e) => notice = s as string;
            DigiSDKContext.SDKNotifyEvent += notify;
            try
            {
                Assert.False(DigiSDKContext.DownloadBook(book));
            }
            finally
            {
                DigiSDKContext.SDKNotifyEvent -= notify;
            }

            Assert.Equal("failed", book.Status);
            Assert.Contains("英语", notice);
            // A failed download leaves no file under the data folder.
            Assert.False(Directory.EnumerateFiles(LantevanPathHelper.GetDataAesEncDir(), "*", SearchOption.AllDirectories).Any());
        }

        [Fact]
        public void A_page_gets_the_users_books_and_an_expired_token_is_reported()
        {
            replies["/api/book/my"] = "{\"code\":0,\"data\":[{\"uuid\":\"b1\"}]}";
            var text = new TaskCompletionSource<string>();
            // The callback ends the call through the AsyncResult's delegate, a Func<int, string>,
            // and gets the data array as text.
            DigiSDKContext.GetMyTextBookListAsync(ar => text.SetResult(((ar as AsyncResult).AsyncDelegate as Func<int, string>).EndInvoke(ar)), 3);

            Assert.True(text.Task.Wait(10000));
            Assert.Equal("[{\"uuid\":\"b1\"}]", text.Task.Result);
            // The book type goes in the query string.
            Assert.Equal("/api/book/my?type=3 tok-1", requests.Single());

            // Type 0 asks for /api/book/my/all. Code 401 there must give "[]" and raise
            // SDKTokenExpiredEvent.
            replies["/api/book/my/all"] = "{\"code\":401,\"msg\":\"token expired\"}";
            bool expired = false;
            EventHandler onExpired = (s, e) => expired = true;
            DigiSDKContext.SDKTokenExpiredEvent += onExpired;
            try
            {
                Assert.Equal("[]", DigiSDKContext.GetMyTextBookListR(0));
            }
            finally
            {
                DigiSDKContext.SDKTokenExpiredEvent -= onExpired;
            }
            Assert.True(expired);
        }
    }
}
