using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using SELMELIO.Models;
using SELMELIO.Security;
using SELMELIO.SelvaRa.Common;
using Xunit;

namespace lantevan.sdk.utility.Tests
{
    public class UploadTests : IClassFixture<LocalServer>
    {
        private readonly LocalServer mServer;
        /// <summary>
        /// File path, then part number, then the bytes of that part.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<int, byte[]>> mFiles = new ConcurrentDictionary<string, ConcurrentDictionary<int, byte[]>>();
        private readonly ConcurrentQueue<string> mStarted = new ConcurrentQueue<string>();
        /// <summary>
        /// The gate starts open; only the pause test closes it to hold slow.txt at the server.
        /// </summary>
        private readonly ManualResetEventSlim mGate = new ManualResetEventSlim(true);

        public UploadTests(LocalServer server)
        {
            mServer = server;
            // The upload server: each part is kept by the file's path and its part number; the
            // first part (1, or -1 for a file sent whole) comes XXTEA-encrypted with the secret key.
            mServer.Handlers["/upload"] = c =>
            {
                string path = c.Request.QueryString["path"];
                int part = int.Parse(c.Request.QueryString["part"]);
                byte[] body = LocalServer.ReadBody(c);
                // Holds slow.txt's upload for up to 20 s, keeping it in progress while the second
                // file is paused.
                if (c.Request.QueryString["name"] == "slow.txt")
                    mGate.Wait(20000);
                if (part <= 1)
                {
                    body = XxteaHelper.Decrypt(body, ConfigurationManager.AppSettings["DataTransmissionSecretKey"]);
                    mStarted.Enqueue(c.Request.QueryString["name"]);
                }
                // Math.Abs puts a whole file's part -1 in slot 1, where a chunked file's first
                // part goes.
                mFiles.GetOrAdd(path, _ => new ConcurrentDictionary<int, byte[]>())[Math.Abs(part)] = body;
            };
        }

        private byte[] Reassembled(string path)
        {
            var parts = mFiles[path];
            // Parts are joined in part-number order, whatever order they arrived in.
            return parts.Keys.OrderBy(k => k).SelectMany(k => parts[k]).ToArray();
        }

        private static string NewFile(int size, string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 13 + size)).ToArray());
            return path;
        }

        [Fact]
        public void ChunkedUploadIsReassembledOnTheServer()
        {
            string src = NewFile(2600, "notes.pdf");
            var file = new TransferFileModel { SourceFile = src, TransferUrl = mServer.Url + "upload", SavePath = "/res/u1/notes.pdf" };

            // The 2600-byte file is expected to arrive in three parts.
            Assert.True(new HttpHelper().HttpPostFile(file, 1));

            Assert.Equal(3, mFiles["/res/u1/notes.pdf"].Count);
            Assert.Equal(File.ReadAllBytes(src), Reassembled("/res/u1/notes.pdf"));
        }

        [Fact]
        public void AFileSentAndWaitedForIsReportedUploadedOnlyWhenTheServerTookIt()
        {
            string src = NewFile(300, "shot.png");
            TransFileCommonHelper.DataTransmissionUrl = mServer.Url + "upload";
            Assert.True(new UpLoadHelper().UploadFile2(src, "/fb/1", "shot.png"));
            // The server path joins folder and name with a backslash.
            Assert.Equal(File.ReadAllBytes(src), Reassembled(@"/fb/1\shot.png"));

            // No upload server answers there.
            TransFileCommonHelper.DataTransmissionUrl = mServer.Url + "absent";
            Assert.False(new UpLoadHelper().UploadFile2(src, "/fb/2", "shot.png"));
        }

        [Fact]
        public void APhotoOrNoteSentAndWaitedForIsReportedUploadedOnlyWhenTheServerTookIt()
        {
            string src = NewFile(300, "me.png");
            TransFileCommonHelper.DataTransmissionUrl = mServer.Url + "upload";
            Assert.True(new UpLoadHelper().UploadUserPhoto(src, "/ph/1", "me"));
            Assert.True(new UpLoadHelper().UploadFile3(src, "/n/1", "me.png").Item1);
            // The photo is saved under the given name with .jpg, whatever the source extension.
            Assert.Equal(File.ReadAllBytes(src), Reassembled(@"/ph/1\me.jpg"));
            Assert.Equal(File.ReadAllBytes(src), Reassembled(@"/n/1\me.png"));

            // No upload server answers there.
            TransFileCommonHelper.DataTransmissionUrl = mServer.Url + "absent";
            Assert.False(new UpLoadHelper().UploadUserPhoto(src, "/ph/2", "me"));
            Assert.False(new UpLoadHelper().UploadFile3(src, "/n/2", "me.png").Item1);
        }

        [Fact]
        public void AUserResourceFileGoesToTheUploadServerInItsParts()
        {
            string src = NewFile(300, "clip.mp4");
            TransFileCommonHelper.DataTransmissionUrl = mServer.Url + "upload";
            var model = new UserResourceModel { FullPath = src, FilePath = "/my_cloud/org/u1/sys/resuser/r1.mp4" };

            Assert.True(UserResourcesManager.Instance.UploadUserFile(model));
            Assert.Equal(File.ReadAllBytes(src), Reassembled(@"/my_cloud/org/u1/sys/resuser\r1.mp4"));
        }

        [Fact]
        public void UploadQueueSendsFilesInTheOrderTheyWereQueued()
        {
            TransFileCommonHelper.DataTransmissionUrl = mServer.Url + "upload";
            var uploader = new UpLoadHelper();
            var files = new[] { "a.txt", "b.txt", "c.txt" }.Select(n => NewFile(3000, n)).ToList();
            var models = new ConcurrentQueue<TransferFileModel>();
            NotifyInfo notify = m => { if (m.TransState == TransferState.传输完成) models.Enqueue(m); };

            foreach (string path in files)
                uploader.UpLoadFile(path, "q", new UserResourceModel(), true, notify);
            // Poll up to 200 × 50 ms = 10 s for three completed transfers.
            for (int i = 0; i < 200 && models.Count < 3; i++)
                Thread.Sleep(50);

            // mStarted records first-part arrivals, so it gives the order the uploads began; only
            // .txt names count.
            Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, mStarted.Where(n => n.EndsWith(".txt")).ToArray());
            foreach (string path in files)
                Assert.Equal(File.ReadAllBytes(path), Reassembled(@"q\" + Path.GetFileName(path)));
        }
    
        [Fact]
        public void AFilePausedInTheManagerWindowWaitsUntilItIsStartedAgain()
        {
            TransFileCommonHelper.DataTransmissionUrl = mServer.Url + "upload";
            var queue = new TransferListHelper(1);
            var uploader = new UpLoadHelper { TransferList = queue };
            var done = new ConcurrentQueue<TransferFileModel>();
            NotifyInfo notify = m => { if (m.TransState == TransferState.传输完成) done.Enqueue(m); };
            // With the gate closed, slow.txt stays at the server and held.txt waits in the queue.
            mGate.Reset();

            uploader.UpLoadFile(NewFile(3000, "slow.txt"), "p", new UserResourceModel { ID = "r1" }, true, notify);
            uploader.UpLoadFile(NewFile(3000, "held.txt"), "p", new UserResourceModel { ID = "r2" }, true, notify);
            // The window's pause-all: files shown as transferring (queued) are paused.
            var held = queue.TransList.Single(f => f.ResId == "r2");
            // A queued file that has not started already shows 正在传输.
            Assert.Equal(TransferState.正在传输, held.TransState);
            held.TransState = TransferState.暂停;
            mGate.Set();
            for (int i = 0; i < 200 && done.Count < 1; i++)
                Thread.Sleep(50);
            // The extra 1.5 s gives a paused file time to start if the pause were ignored.
            Thread.Sleep(1500);

            Assert.Single(done);
            Assert.DoesNotContain("held.txt", mStarted);

            // The window's start-all: marked transferring again and handed to the queue.
            held.TransState = TransferState.正在传输;
            // StartTrans requeues the same model: the list keeps two entries and the resource ID
            // is unchanged.
            queue.StartTrans(held);
            for (int i = 0; i < 200 && done.Count < 2; i++)
                Thread.Sleep(50);

            Assert.Equal(2, done.Count);
            Assert.Equal(100, held.Progress);
            Assert.Equal("r2", held.UserRm.ID);
            Assert.Equal(2, queue.TransList.Count);
        }
    }
}
