using System;
using System.IO;
using System.Linq;
using System.Threading;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Transfer;
using Xunit;

namespace lantevan.sdk.reader.Tests
{
    /// <summary>
    /// The download queue a book's download runs on (TBDownloadOperate queues the book package and
    /// the resource files on the SDK's TransFileList): files queued as the reader queues them, a
    /// server path on the resource server (ResServerUrl, a web server on 127.0.0.1 here) into a
    /// folder of the book.
    /// </summary>
    public class DownloadQueueTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, removed in Dispose.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "queue_" + Guid.NewGuid().ToString("N"));
        private readonly CoreTestHost mHost = new CoreTestHost();

        public void Dispose()
        {
            mHost.Dispose();
            try { Directory.Delete(mDir, true); } catch { }
        }

        private static byte[] Content(int size)
        {
            // i * 7 wraps modulo 256, giving a varying byte pattern, so truncated or shifted data
            // fails the comparison.
            return Enumerable.Range(0, size).Select(i => (byte)(i * 7)).ToArray();
        }

        private TransferFileModel Queue(TransFileList list, string serverPath, long expectedSize)
        {
            // NewName is the server file's name, so the file lands at mDir/<name>.
            var file = new TransferFileModel
            {
                FileSize = expectedSize,
                UrlPathName = serverPath,
                NewName = Path.GetFileName(serverPath),
                DestPath = mDir,
                IsOverride = false,
                DeviceFlag = DeviceFlags.Server,
                TransType = TransferType.Download
            };
            // StartTrans queues the file and returns. The transfer runs in the background, hence
            // the polling below.
            list.StartTrans(file);
            return file;
        }

        /// <summary>The states the book's download waits on (its GetDownloadFinish).</summary>
        private static bool IsUnderWay(TransferFileModel file)
        {
            // Completed and Failed are absent, so a file in either of those counts as done.
            return file.TransState == TransferState.Related || file.TransState == TransferState.Waiting
                || file.TransState == TransferState.Transfering || file.TransState == TransferState.Pause;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls for up to 600 × 50 ms = 30 s. The final assert turns a timeout into a test
            // failure.
            for (int i = 0; i < 600 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void QueuedFilesArriveInTheBookFolderAndAMissingOneFails()
        {
            mHost.Files["/pub_cloud/41/tb1/tb1.pdf"] = Content(40000);
            mHost.Files["/pub_cloud/21/tb1/r1.mp3"] = Content(9000);
            var list = new TransFileList();

            // The announced size of 1 is deliberately wrong. After the download FileSize holds the
            // server's 40000.
            var book = Queue(list, "/pub_cloud/41/tb1/tb1.pdf", 1);
            var res = Queue(list, "/pub_cloud/21/tb1/r1.mp3", 1);
            // The server answers 404 for this path, so the queue must mark it Failed, not leave it
            // waiting.
            var missing = Queue(list, "/pub_cloud/21/tb1/gone.mp3", 100);
            WaitFor(() => !list.LstTransFiles.Any(IsUnderWay));

            Assert.Equal(TransferState.Completed, book.TransState);
            Assert.Equal(TransferState.Completed, res.TransState);
            Assert.Equal(TransferState.Failed, missing.TransState);
            Assert.Equal(Content(40000), File.ReadAllBytes(Path.Combine(mDir, "tb1.pdf")));
            Assert.Equal(Content(9000), File.ReadAllBytes(Path.Combine(mDir, "r1.mp3")));
            // The progress counts the server's sizes, not the ones the metadata announced.
            Assert.Equal(40000, book.FileSize);
            Assert.Equal(book.FileSize, book.FinishedSize);
        }

        [Fact]
        public void APausedDownloadWaitsUntilItIsResumed()
        {
            // 2,000,000 bytes is large enough that the pause can land in mid-transfer.
            mHost.Files["/pub_cloud/41/tb2/tb2.pdf"] = Content(2000000);
            var list = new TransFileList();

            var book = Queue(list, "/pub_cloud/41/tb2/tb2.pdf", 2000000);
            // Waiting for some bytes ensures the pause hits a running transfer, not a queued one.
            WaitFor(() => book.TransState == TransferState.Transfering && book.FinishedSize > 0);
            list.SuspendTrans();
            WaitFor(() => book.TransState == TransferState.Pause);
            // Half a second more shows that the state stays Pause and the transfer does not finish
            // on its own.
            Thread.Sleep(500);

            Assert.Equal(TransferState.Pause, book.TransState);
            // A partial file shorter than the full size shows the writing actually stopped.
            Assert.True(new FileInfo(Path.Combine(mDir, "tb2.pdf")).Length < 2000000);

            list.ResumeTrans();
            WaitFor(() => book.TransState == TransferState.Completed);
            // After the resume the whole file matches byte for byte.
            Assert.Equal(Content(2000000), File.ReadAllBytes(Path.Combine(mDir, "tb2.pdf")));
        }
    }
}
