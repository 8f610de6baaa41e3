using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.Models;
using SELMELIO.Models.Transfer;
using SELMELIO.Utilities.WPF.Log;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// Downloads one textbook from the SDK server: its first part (FilePath1) and, when the book
    /// takes its resources, its second part (FilePath2), into the book's folder, which is where the
    /// reader opens it: the first part is &lt;id&gt;.pipdf in the book's folder of the first of
    /// SdkConstants.PdfFolders, and a finished book's info goes to the reader's textbooks table.
    /// A stopped download continues later from the bytes already on disk (HTTP Range).
    /// </summary>
    internal class TBDownload
    {
        private const string TAG = "TBDownload";
        private static readonly ConcurrentDictionary<string, TBDownload> sRunning = new ConcurrentDictionary<string, TBDownload>();

        private readonly TransferHelper mHelper;
        private readonly string mBaseUrl;
        private TransferTextbookModel mBook;
        private volatile bool mStop;
        private Task mTask;

        public TBDownload(TransferHelper helper, string baseUrl)
        {
            mHelper = helper;
            mBaseUrl = baseUrl;
        }

        public int DownloadType { get; set; }

        /// <summary>
        /// The book to download (its chapter tree is on the model already).
        /// </summary>
        public void SetTextBookInfo(TransferTextbookModel textbook, ChaptersModelList chaptersTree, int stateFlg)
        {
            mBook = textbook;
        }

        /// <summary>
        /// The model of the book's running download, or null.
        /// </summary>
        internal static TransferTextbookModel RunningBook(string tbId)
        {
            TBDownload download;
            return tbId != null && sRunning.TryGetValue(tbId, out download) ? download.mBook : null;
        }

        /// <summary>
        /// Asks the book's running download to stop; it stores what it has.
        /// </summary>
        public static void StopDowanload(string tbId)
        {
            TBDownload download;
            if (tbId != null && sRunning.TryGetValue(tbId, out download))
                download.mStop = true;
        }

        /// <summary>
        /// Waits until the book's download, when it was asked to stop, has stored what it has.
        /// </summary>
        internal static void WaitStopped(string tbId)
        {
            TBDownload download;
            if (tbId != null && sRunning.TryGetValue(tbId, out download) && download.mStop)
                download.mTask.Wait();
        }

        /// <summary>
        /// Starts the download on a pool thread; a book that is already downloading is left alone.
        /// </summary>
        public void StartDownload()
        {
            if (!sRunning.TryAdd(mBook.TextBookId, this))
                return;

            mBook.IsStarted = true;
            mBook.IsOnfinished = false;
            mBook.DownloadState = DownloadStateEnum.Confirmed;
            mBook.DownloadType = DownloadType;
            mBook.DownloadFlg = DownloadTypeEnum.URLDownload;
            mBook.LocalPath = LantevanPathHelper.GetAesEncPath(SdkConstants.PdfFolders.Keys.First(), mBook.TextBookId);
            mBook.DownloadFlgChanged();
            mHelper.AddMyTextBook(mBook);

            mTask = Task.Run(() => Download());
        }

        private void Download()
        {
            bool finished = false;
            try
            {
                bool withRes = mBook.IsDownloadResource == 1 && !string.IsNullOrEmpty(mBook.FilePath2);
                long total = mBook.Size1 + (withRes ? mBook.Size2 : 0);
                finished = DownloadPart(mBook.FilePath1, mBook.TextBookId + SdkConstants.PDF_SUFFIX, 0, total, () => mHelper.QuestionRetryDownloadFailCallBack != null && mHelper.QuestionRetryDownloadFailCallBack(mBook.TextBookId))
                    && (!withRes || DownloadPart(mBook.FilePath2, Path.GetFileName(mBook.FilePath2), mBook.Size1, total, () => mHelper.QuestionRetryResourceDownloadFailCallBack != null && mHelper.QuestionRetryResourceDownloadFailCallBack(mBook.TextBookId)));
                if (finished)
                {
                    mBook.TransProgress = 100;
                    mBook.IsOnfinished = true;
                    mBook.DownloadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // The reader's row of the book (its pages), kept when the reader has one.
                    new TextbooksDataAccess().SaveTextbook(mBook, false);
                }
            }
            finally
            {
                mBook.IsStarted = false;
                TBDownload self;
                sRunning.TryRemove(mBook.TextBookId, out self);
                if (!mBook.IsDeleted)
                    new TransferTextBookDataAccess().InsertTextbooksInfo(mBook);
                mBook.DownloadFlgChanged();
            }

            LantevanLogger.Instance().D(TAG, "book " + mBook.TextBookId + (finished ? " finished" : " stopped") + " at " + mBook.TransProgress + "%");
            if (finished && mHelper.NotifyDownloadCountCallBack != null)
                mHelper.NotifyDownloadCountCallBack();
        }

        /// <summary>
        /// Downloads one part, asking whether to try again after each failure; false when it was
        /// stopped or given up.
        /// </summary>
        private bool DownloadPart(string serverPath, string localName, long partOffset, long total, Func<bool> askRetry)
        {
            while (true)
            {
                try
                {
                    return DownloadFile(serverPath, localName, partOffset, total);
                }
                catch (Exception ex) when (ex is WebException || ex is IOException)
                {
                    LantevanLogger.Instance().D(TAG, "book " + mBook.TextBookId + " " + serverPath + ": " + ex.Message);
                    if (mHelper.NotificationMessageCallBack != null)
                        mHelper.NotificationMessageCallBack(mBook.TextBookId, ex.Message, DownloadMsgEnum.Error);
                    if (IsStopped() || !askRetry())
                        return false;
                }
            }
        }

        private bool IsStopped()
        {
            return mStop || !mBook.IsStarted || mBook.IsDeleted;
        }

        /// <summary>
        /// Appends the rest of the server file to the local one (localName in the book's folder);
        /// false when stopped first.
        /// </summary>
        private bool DownloadFile(string serverPath, string localName, long partOffset, long total)
        {
            string localFile = Path.Combine(mBook.LocalPath, localName);
            Directory.CreateDirectory(mBook.LocalPath);
            // A book at 0% starts over, e.g. after an update marked it to be downloaded again.
            if (mBook.TransProgress == 0 && partOffset == 0 && File.Exists(localFile))
                File.Delete(localFile);
            long done = File.Exists(localFile) ? new FileInfo(localFile).Length : 0;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(mBaseUrl.TrimEnd('/') + "/" + serverPath.TrimStart('/'));
            if (done > 0)
                request.AddRange(done);
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
            {
                return true; // the local file is whole already
            }

            using (response)
            using (Stream input = response.GetResponseStream())
            using (FileStream output = new FileStream(localFile, response.StatusCode == HttpStatusCode.PartialContent ? FileMode.Append : FileMode.Create))
            {
                if (response.StatusCode != HttpStatusCode.PartialContent)
                    done = 0;
                if (total <= 0)
                    total = partOffset + done + response.ContentLength;
                byte[] buffer = new byte[64 * 1024];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    done += read;
                    ReportProgress(total > 0 ? (int)Math.Min(99, (partOffset + done) * 100 / total) : 0);
                    if (IsStopped())
                        return false;
                }
            }
            return true;
        }

        private void ReportProgress(int progress)
        {
            if (progress == mBook.TransProgress)
                return;
            mBook.TransProgress = progress;
            if (mHelper.NotificationDownloadProgressCallBack != null)
                mHelper.NotificationDownloadProgressCallBack(mBook.TextBookId, progress);
        }
    }
}
