using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.Models;
using SELMELIO.Utilities.WPF.Log;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// The books whose downloads were started, and how many may download at once.
    /// </summary>
    public class TBsDownloadManager
    {
        private readonly int mMaxCount;
        private readonly ConcurrentDictionary<string, byte> mTasks = new ConcurrentDictionary<string, byte>();

        public TBsDownloadManager(int maxCount)
        {
            mMaxCount = maxCount;
        }

        /// <summary>
        /// The book's model: the one its running download works on, else the one in the helper's
        /// list; null for a book that is not in my textbooks.
        /// </summary>
        public TransferTextbookModel DownloadTaskGet(string tbId)
        {
            return TBDownload.RunningBook(tbId) ?? TransferHelper.Instance.TextbookListAll.FirstOrDefault(t => t.TextBookId == tbId);
        }

        /// <summary>
        /// As many books are downloading as may at once.
        /// </summary>
        public bool IsDownloadTextbookOverLimited()
        {
            return mTasks.Keys.Count(id => TBDownload.RunningBook(id) != null) >= mMaxCount;
        }

        public void StartDownloadTextbook(string tbId, int downloadType)
        {
            mTasks[tbId] = 0;
            TBDownload.WaitStopped(tbId);
            TransferTextbookModel task = DownloadTaskGet(tbId);
            TransferHelper.Instance.StartDownloadTextBookById(tbId, downloadType, task == null || task.IsDownloadResource == 1, task == null ? null : task.DownloadChapters);
        }

        public void DeleteDownloadTask(TransferTextbookModel textbook)
        {
            byte b;
            mTasks.TryRemove(textbook.TextBookId, out b);
            TBDownload.StopDowanload(textbook.TextBookId);
        }

        /// <summary>
        /// Stops the running downloads and stores each task's state.
        /// </summary>
        public void DownloadTaskSave()
        {
            TransferTextBookDataAccess dataAccess = new TransferTextBookDataAccess();
            foreach (string tbId in mTasks.Keys)
            {
                TransferTextbookModel task = DownloadTaskGet(tbId);
                TBDownload.StopDowanload(tbId);
                if (task != null)
                    dataAccess.InsertTextbooksInfo(task);
            }
        }

        /// <summary>
        /// The manager of TransferHelper's downloads.
        /// </summary>
        public static TBsDownloadManager SingleInstance()
        {
            return TransferHelper.DownloadManager;
        }

        /// <summary>
        /// The book whose download is running, or null.
        /// </summary>
        public TransferTextbookModel GetResourceInfo(string tbId)
        {
            return TBDownload.RunningBook(tbId);
        }

        /// <summary>
        /// Downloads the book again with its resources (tbName names it in the log).
        /// </summary>
        public bool DownloadTbRes(string tbId, string tbName = "")
        {
            TransferTextbookModel task = DownloadTaskGet(tbId);
            LantevanLogger.Instance().D("TBsDownloadManager", "DownloadTbRes " + tbId + " " + tbName);
            return TransferHelper.Instance.AddNewDownloadTB(tbId, task == null ? 0 : task.DownloadType);
        }

        /// <summary>
        /// 0 when the book's file (&lt;id&gt;.pipdf, where the reader opens it) and, when it downloads
        /// them, its resources are on disk; 1 when the book or its file is not; 2 when its
        /// resources are not.
        /// </summary>
        public int CheckBookResFile(string tbId)
        {
            TransferTextbookModel task = DownloadTaskGet(tbId);
            if (task == null || string.IsNullOrEmpty(task.LocalPath) || string.IsNullOrEmpty(task.FilePath1)
                || !File.Exists(Path.Combine(task.LocalPath, task.TextBookId + SdkConstants.PDF_SUFFIX)))
                return 1;
            if (task.IsDownloadResource == 1 && !string.IsNullOrEmpty(task.FilePath2)
                && !File.Exists(Path.Combine(task.LocalPath, Path.GetFileName(task.FilePath2))))
                return 2;
            return 0;
        }

        /// <summary>
        /// Stops the book's running download.
        /// </summary>
        public void CancelTb(string tbId)
        {
            TBDownload.StopDowanload(tbId);
        }

        /// <summary>
        /// Drops the book's download task.
        /// </summary>
        public void DeleteDownloadingTb(string tbId)
        {
            TransferTextbookModel task = DownloadTaskGet(tbId);
            if (task != null)
                DeleteDownloadTask(task);
        }
    }
}
