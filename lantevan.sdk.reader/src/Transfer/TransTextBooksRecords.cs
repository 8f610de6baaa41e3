using System.Collections.Generic;

namespace lantevan.sdk.reader.Transfer
{
    /// <summary>
    /// Process-wide registry of the textbooks being downloaded, keyed by download id (user and
    /// book); all access but the handed-out dictionary goes through one lock.
    /// </summary>
    public class TransTextBooksRecords
    {
        private static readonly object objLock = new object();

        private static TransTextBooksRecords mSingleInstance;

        private readonly Dictionary<string, TBDownloadOperate> mDownloadTBsCollection = new Dictionary<string, TBDownloadOperate>();

        private TransTextBooksRecords()
        {
        }

        public static TransTextBooksRecords SingleInstance
        {
            get
            {
                if (mSingleInstance == null)
                {
                    lock (objLock)
                    {
                        if (mSingleInstance == null)
                        {
                            mSingleInstance = new TransTextBooksRecords();
                        }
                    }
                }
                return mSingleInstance;
            }
        }

        /// <summary>
        /// 正在下载的教材
        /// </summary>
        public Dictionary<string, TBDownloadOperate> DownloadTBsCollection
        {
            get { return mDownloadTBsCollection; }
        }

        public bool IsDownloadTBsContainsTB(string tbId)
        {
            lock (objLock)
            {
                return mDownloadTBsCollection.ContainsKey(tbId);
            }
        }

        /// <summary>
        /// Adds the download unless a live one is queued under the id; that one is handed back.
        /// </summary>
        public bool TryAddDownloadTB(string tbId, TBDownloadOperate newTbDldOper, out TBDownloadOperate oldTbDldOper)
        {
            lock (objLock)
            {
                if (mDownloadTBsCollection.TryGetValue(tbId, out oldTbDldOper) && oldTbDldOper != null)
                {
                    return false;
                }
                mDownloadTBsCollection[tbId] = newTbDldOper;
                return true;
            }
        }

        public void RemoveDownloadTB(string tbId)
        {
            lock (objLock)
            {
                mDownloadTBsCollection.Remove(tbId);
            }
        }

        public bool TryRemoveDownloadTB(string tbId, out TBDownloadOperate tbDldOper)
        {
            lock (objLock)
            {
                if (mDownloadTBsCollection.TryGetValue(tbId, out tbDldOper))
                {
                    mDownloadTBsCollection.Remove(tbId);
                    return true;
                }
                return false;
            }
        }

        public int GetDoloadCount()
        {
            lock (objLock)
            {
                return mDownloadTBsCollection.Count;
            }
        }

        public void ClearAll()
        {
            lock (objLock)
            {
                mDownloadTBsCollection.Clear();
            }
        }
    }
}
