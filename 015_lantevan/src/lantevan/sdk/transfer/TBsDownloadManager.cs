using System.Collections.Concurrent;
using System.Linq;
using SELMELIO.Data;
using SELMELIO.Models;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// The books whose downloads were started, and how many may download at once.
    /// </summary>
    internal class TBsDownloadManager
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
    }
}
