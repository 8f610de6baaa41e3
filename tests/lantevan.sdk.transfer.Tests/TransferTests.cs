using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using lantevan.sdk.app;
using lantevan.sdk.transfer;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Transfer;
using Xunit;

namespace lantevan.sdk.transfer.Tests
{
    /// <summary>
    /// TransferHelper is one per process and loads its book list on first use: the database, the
    /// SDK server (an HttpListener on 127.0.0.1) and the books are set up once before that.
    /// </summary>
    public class TransferFixture : IDisposable
    {
        /// <summary>
        /// 600 KiB is 614400 bytes, served in 16 KiB chunks every 15 ms. That is 38 chunks, over
        /// half a second per book, long enough to pause midway.
        /// </summary>
        public const int Size = 600 * 1024;
        public readonly string DbPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".s3db");
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "tb_" + Path.GetRandomFileName());
        public readonly HttpListener Server = new HttpListener();
        public readonly ConcurrentQueue<string> Ranges = new ConcurrentQueue<string>();

        public TransferFixture()
        {
            // Port 0 lets the system pick a free loopback port. It is released before HttpListener
            // binds it.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            SdkConst.UrlSdk = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
            port.Stop();
            SdkConstants.SdkDirectory = Folder;
            Server.Prefixes.Add(SdkConst.UrlSdk + "/");
            Server.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            // The connection must exist before TransferHelper.Instance first loads its book list.
            SQLiteHelper.SqliteConn = new SQLiteConnection(DbPath);
            var da = new TransferTextBookDataAccess();
            // The tests share one TransferHelper and one database, so each test uses its own book
            // ids.
            foreach (string id in new[] { "q1", "lim1", "lim2", "lim3", "dA", "dB" })
                da.InsertTextbooksInfo(Book(id, "/books/" + id + ".pdf", Size));
            // rd1 carries page fields so a test can check that they reach the textbooks table.
            var read = Book("rd1", "/books/rd1.pdf", Size);
            read.BookS = "3";
            read.BookE = "90";
            read.PageS = "1";
            da.InsertTextbooksInfo(read);
            // act1 has no file. Its ExpireDate must be unchanged after a refused activation.
            var active = Book("act1", null, 0);
            active.ExpireDate = "1101000";
            da.InsertTextbooksInfo(active);
            // upd1 is finished at version 1 while its textbook row says 2, so the update check
            // reports it exactly once.
            var upd = Book("upd1", null, 0);
            upd.IsOnfinished = true;
            upd.TransProgress = 100;
            upd.TbVersion = 1;
            da.InsertTextbooksInfo(upd);
            da.Insert(new TextbookModel { ID = "upd1", Name = "upd1", TbVersion = 2 });
            // re1 starts finished, so only UpdateTextBook can make it download again.
            var re = Book("re1", "/books/re1.pdf", Size);
            re.IsOnfinished = true;
            re.TransProgress = 100;
            da.InsertTextbooksInfo(re);
            // del1 was opened last (01-03 against 01-01 for the rest), so it heads
            // Get3LatelyOpenedBook. Its folder holds a file for the cancel to delete.
            var del = Book("del1", null, 0);
            del.LocalPath = Path.Combine(Folder, "del1");
            del.OpenTextBookTime = "2024-01-03 08:00:00";
            Directory.CreateDirectory(del.LocalPath);
            File.WriteAllText(Path.Combine(del.LocalPath, "del1.pdf"), "x");
            del.DownloadFlg = SELMELIO.Models.Transfer.DownloadTypeEnum.URLDownload;
            da.InsertTextbooksInfo(del);
        }

        public static TransferTextbookModel Book(string id, string path, long size)
        {
            return new TransferTextbookModel { ID = id, TextBookId = id, UserID = "u1", Name = id, FilePath1 = path, Size1 = size, OpenTextBookTime = "2024-01-01 08:00:00" };
        }

        public static byte[] Content(string path)
        {
            // Mixing in the path's hash gives each book different bytes. The hash only has to
            // agree within this process, where both the server and the asserts call it.
            return Enumerable.Range(0, Size).Select(i => (byte)(i * 31 + path.GetHashCode())).ToArray();
        }

        private void Serve()
        {
            while (Server.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the server, which ends this loop.
                try { context = Server.GetContext(); } catch { return; }
                // One thread per request lets parallel downloads such as lim1 and lim2 stream at
                // the same time.
                new Thread(() => Answer(context)) { IsBackground = true }.Start();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (path == SdkConst.ACTIVE_TEXTBOOK_PATH)
                {
                    // A licence server stand-in refuses every code.
                    byte[] reply = Encoding.UTF8.GetBytes("{\"statusCode\":\"500\",\"data\":false,\"msg\":\"激活码无效\"}");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    return;
                }
                byte[] data = Content(path);
                int start = 0;
                string range = context.Request.Headers["Range"];
                if (range != null)
                {
                    Ranges.Enqueue(path + " " + range);
                    // Only the open-ended form "bytes=N-" is handled. Substring(6) drops "bytes="
                    // and the trailing '-' is trimmed, so "bytes=200000-" gives start 200000.
                    start = int.Parse(range.Substring(6).TrimEnd('-'));
                    context.Response.StatusCode = 206;
                    context.Response.AddHeader("Content-Range", "bytes " + start + "-" + (data.Length - 1) + "/" + data.Length);
                }
                // The body is the remainder from start, so 614400 − 200000 = 414400 bytes in that
                // example.
                context.Response.ContentLength64 = data.Length - start;
                // Slow enough to pause in the middle.
                for (int i = start; i < data.Length; i += 16 * 1024)
                {
                    context.Response.OutputStream.Write(data, i, Math.Min(16 * 1024, data.Length - i));
                    context.Response.OutputStream.Flush();
                    Thread.Sleep(15);
                }
            }
            catch (Exception) { }
            finally
            {
                // Closing in finally ends every response, including one whose client hung up
                // midway.
                try { context.Response.Close(); } catch { }
            }
        }

        public void Dispose()
        {
            Server.Close();
            // The connection is closed before its database file is deleted.
            SQLiteHelper.SqliteConn.Close();
            File.Delete(DbPath);
            Directory.Delete(Folder, true);
        }
    }

    public class TransferTests : IClassFixture<TransferFixture>
    {
        private readonly TransferFixture mFixture;

        public TransferTests(TransferFixture fixture)
        {
            mFixture = fixture;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Waits at most 600 × 50 ms, about 30 seconds. The final assert re-checks, so a
            // timeout fails the test.
            for (int i = 0; i < 600 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        private static TransferTextbookModel Stored(string id)
        {
            return new TransferTextBookDataAccess().GetTextbookList().Single(t => t.ID == id);
        }

        [Fact]
        public void DownloadQueueStartsPausesAndContinues()
        {
            TransferHelper helper = TransferHelper.Instance;
            int progress = 0;
            helper.SetNotificationDownloadProgressCallBack((id, p) => { if (id == "q1") progress = p; });

            Assert.True(helper.AddNewDownloadTB("q1", 1));
            // Waiting for 20% makes the pause land while the file is partial.
            WaitFor(() => progress >= 20);

            helper.StartPauseDownloadTB("q1");
            WaitFor(() => TBDownload.RunningBook("q1") == null);
            string file = Path.Combine(LantevanPathHelper.GetAesEncPath(SdkConstants.PdfFolders.Keys.First(), "q1"), "q1" + SdkConstants.PDF_SUFFIX);
            long partial = new FileInfo(file).Length;
            Assert.InRange(partial, 1, TransferFixture.Size - 1);
            Assert.False(Stored("q1").IsOnfinished);

            helper.StartDownloadTB("q1");
            WaitFor(() => Stored("q1").IsTextbookFinished());
            Assert.Equal(TransferFixture.Content("/books/q1.pdf"), File.ReadAllBytes(file));
            // The resume asked for a range starting at exactly the partial length, so the download
            // continued rather than restarted.
            Assert.Contains("/books/q1.pdf bytes=" + partial + "-", mFixture.Ranges);
            // A finished book is not downloaded again.
            Assert.False(helper.AddNewDownloadTB("q1", 1));
        }

        [Fact]
        public void ADownloadedBookLandsWhereTheReaderOpensIt()
        {
            TransferHelper helper = TransferHelper.Instance;

            Assert.True(helper.AddNewDownloadTB("rd1", 0));
            WaitFor(() => Stored("rd1").IsTextbookFinished());

            // The reader opens <id>.pipdf of the first of its book folders that has it, with the
            // pages of its textbooks table.
            string file = SdkConstants.PdfFolders.Keys.Select(f => Path.Combine(LantevanPathHelper.GetAesEncPath(f, "rd1"), "rd1" + SdkConstants.PDF_SUFFIX)).First(File.Exists);
            Assert.Equal(TransferFixture.Content("/books/rd1.pdf"), File.ReadAllBytes(file));
            Assert.Equal("90", new TextbooksDataAccess().GetTexbooksInfoByID("rd1").BookE);
            Assert.Equal(0, TBsDownloadManager.SingleInstance().CheckBookResFile("rd1"));
        }

        [Fact]
        public void ConsumerRefusesABookOverTheDownloadLimit()
        {
            TransferHelper helper = TransferHelper.Instance;
            var messages = new ConcurrentQueue<string>();
            helper.NotificationMessageCallBack = (id, msg, kind) => messages.Enqueue(id + ":" + kind);

            Assert.True(helper.AddNewDownloadTB("lim1", 1));
            Assert.True(helper.AddNewDownloadTB("lim2", 1));
            // Both must be running before lim3 is added. lim3 then meets two running downloads and
            // is refused with OverCount.
            WaitFor(() => TBDownload.RunningBook("lim1") != null && TBDownload.RunningBook("lim2") != null);
            Assert.True(helper.AddNewDownloadTB("lim3", 1));
            WaitFor(() => messages.Contains("lim3:OverCount"));
            Assert.Null(TBDownload.RunningBook("lim3"));

            helper.PauseDownloadTB("lim1");
            helper.PauseDownloadTB("lim2");
            WaitFor(() => TBDownload.RunningBook("lim1") == null && TBDownload.RunningBook("lim2") == null);
            Assert.Contains("lim1:Pause", messages);
        }

        [Fact]
        public void ActivationRefusesABookThatIsNotActivated()
        {
            TransferHelper helper = TransferHelper.Instance;
            Assert.False(helper.CheckBookIsActived("act1"));
            // Activated ids are listed with a leading '|'.
            Assert.DoesNotContain("|act1", helper.GetUserActivedBookIds());
            Assert.Contains("|q1", helper.GetUserActivedBookIds());

            string msg;
            Assert.False(helper.ActiveTextbook("act1", "ABCD-1234", out msg));
            Assert.Equal("激活码无效", msg);
            Assert.False(helper.CheckBookIsActived("act1"));
            Assert.Equal("1101000", Stored("act1").ExpireDate);
            Assert.False(helper.ActiveTextbook("nobook", "ABCD-1234", out msg));
        }

        [Fact]
        public void CancelDeletesTheBookAndItsFiles()
        {
            TransferHelper helper = TransferHelper.Instance;
            var deleted = new ManualResetEventSlim();
            // The removal callback deletes the files right away.
            helper.RemoveTBFromMyTextBookCallBack = (book, deleteFiles) => deleteFiles();
            helper.DelBookFinishCallBack = book => deleted.Set();
            Assert.Equal("del1", helper.Get3LatelyOpenedBook().First().TextbookId);

            Assert.True(helper.CancelDownloadTextBookByTBId("del1"));

            Assert.True(deleted.Wait(10000));
            Assert.False(Directory.Exists(Path.Combine(mFixture.Folder, "del1")));
            Assert.DoesNotContain(helper.GetLocalMyTextbookList(), t => t.ID == "del1");
            Assert.DoesNotContain(helper.GetLocalMyTextbookListPublic(), t => t.TextbookId == "del1");
            // The stored row remains and records a deletion time.
            Assert.NotNull(Stored("del1").DeldateTime);
        }

        [Fact]
        public void UpdateCheckReportsANewerVersionOnce()
        {
            TransferHelper helper = TransferHelper.Instance;

            var updates = helper.CheckTextbookUpdate();

            Assert.Equal(new[] { "upd1" }, updates.Select(u => u.BookId).ToArray());
            Assert.False(Stored("upd1").IsTextbookFinished());
            Assert.Equal(2, Stored("upd1").TbVersion);
            // The second check is empty: a newer version is reported only once.
            Assert.Empty(helper.CheckTextbookUpdate());
        }

        [Fact]
        public void UpdateDownloadsAFinishedBookAgain()
        {
            string file = Path.Combine(LantevanPathHelper.GetAesEncPath(SdkConstants.PdfFolders.Keys.First(), "re1"), "re1" + SdkConstants.PDF_SUFFIX);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "old");

            Assert.True(TransferHelper.Instance.UpdateTextBook("re1"));
            WaitFor(() => Stored("re1").IsTextbookFinished() && TBDownload.RunningBook("re1") == null);
            Assert.Equal(TransferFixture.Content("/books/re1.pdf"), File.ReadAllBytes(file));
        }

        [Fact]
        public void ABookDeletedWhileAnotherStartsStaysDeleted()
        {
            TransferHelper helper = TransferHelper.Instance;
            Assert.True(helper.AddNewDownloadTB("dA", 1));
            WaitFor(() => TBDownload.RunningBook("dA") != null);
            Assert.True(helper.AddNewDownloadTB("dB", 1));
            WaitFor(() => TBDownload.RunningBook("dB") != null);

            // dA is deleted while dB is running, and it must still be marked deleted after both
            // stop.
            Assert.True(helper.DeleteTextBook("dA"));
            helper.PauseDownloadTB("dB");
            WaitFor(() => TBDownload.RunningBook("dA") == null && TBDownload.RunningBook("dB") == null);
            Assert.True(Stored("dA").IsDeleted);
        }

        [Fact]
        public void ShutdownStoresTheBookList()
        {
            TransferHelper helper = TransferHelper.Instance;
            helper.TextbookListAll.Single(t => t.ID == "act1").OpenTextBookTime = "2024-02-02 10:00:00";

            helper.Dispose();

            // Reading through a new connection shows that the value reached the database file, not
            // only the in-memory list.
            SQLiteHelper.SqliteConn = new SQLiteConnection(mFixture.DbPath);
            Assert.Equal("2024-02-02 10:00:00", Stored("act1").OpenTextBookTime);
        }

        [Fact]
        public void TransferListHoldsItsJobsWhileSuspendedAndRunsThemOnResume()
        {
            var list = new TransFileList();
            list.SuspendTrans(true);
            var held = new TransferFileModel
            {
                TransType = TransferType.Download,
                UrlPathName = SdkConst.UrlSdk + "/books/held.pdf",
                DestPath = mFixture.Folder,
                NewName = "held.pdf"
            };
            list.StartTrans(held);
            // 300 ms would be enough for the held job to start if the suspension did not hold, yet
            // it must still be Related.
            Thread.Sleep(300);
            Assert.Equal(TransferState.Related, held.TransState);
            Assert.True(list.isPause);

            list.ResumeTrans(true);
            Assert.False(list.isPause);
            WaitFor(() => held.TransState == TransferState.Completed);
            Assert.Equal(TransferFixture.Content("/books/held.pdf"), File.ReadAllBytes(Path.Combine(mFixture.Folder, "held.pdf")));
        }
    }
}
