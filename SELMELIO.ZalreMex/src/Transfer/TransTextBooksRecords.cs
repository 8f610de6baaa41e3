/*
 * Keeps one process-wide map from textbook ID to its TBDownloadOperate, so callers can tell
 * whether a textbook is downloading and read its progress. The instance is created lazily under
 * _lockObj, and each method here that reads or changes the map locks objLock. TryAddDownloadTB and
 * TryRemoveDownloadTB pair up to claim and release an ID, and a key holding null counts as free.
 */
using SELMELIO.Models;
using System.Collections.Generic;
namespace SELMELIO.ZalreMex.Transfer
{
    public class TransTextBooksRecords
    {
        /// <summary>
        /// 单例对象
        /// </summary>
        private static TransTextBooksRecords mSingleInstance;

        /// <summary>
        /// 锁
        /// </summary>
        private static object _lockObj = new object();

        /// <summary>
        /// Guards the map, while _lockObj only guards creation of the instance.
        /// </summary>
        private static readonly object objLock = new object();


        /// <summary>
        /// 正在下载的教材
        /// </summary>
        Dictionary<string, TBDownloadOperate> mDownloadTBsCollection;

        /// <summary>
        /// 按需加载的单例模式
        /// </summary>
        public static TransTextBooksRecords SingleInstance
        {
            get
            {
                // This is a double check. The outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from building two
                // instances.
                if (mSingleInstance == null)
                {
                    lock (_lockObj)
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

        private TransTextBooksRecords()
        {
            mDownloadTBsCollection = new Dictionary<string, TBDownloadOperate>();
        }

        /// <summary>
        /// 正在下载的教材
        /// </summary>
        public Dictionary<string, TBDownloadOperate> DownloadTBsCollection
        {
            // Returns the map itself, so any access through this property is outside objLock.
            get { return mDownloadTBsCollection; }
        }

        /// <summary>
        /// 下载的动作是否包含此教材
        /// </summary>
        /// <param name="tbId"></param>
        /// <returns></returns>
        public bool IsDownloadTBsContainsTB(string tbId)
        {
            bool lbCoteins = false;
            lock (objLock)
            {
                lbCoteins = mDownloadTBsCollection.ContainsKey(tbId);
            }
            return lbCoteins;
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        /// <param name="tbId"></param>
        /// <param name="tbDldOper"></param>
        public void AddDownloadTB(string tbId, TBDownloadOperate tbDldOper)
        {
            lock (objLock)
            {
                // Dictionary.Add throws on an ID already present, even one mapped to null, unlike
                // TryAddDownloadTB.
                mDownloadTBsCollection.Add(tbId, tbDldOper);
            }
        }

        /// <summary>
        /// 添加对象
        /// </summary>
        /// <param name="tbId"></param>
        /// <param name="newTbDldOper"></param>
        /// <param name="oldTbDldOper"></param>
        public bool TryAddDownloadTB(string tbId, TBDownloadOperate newTbDldOper, out TBDownloadOperate oldTbDldOper)
        {
            oldTbDldOper = null;
            lock (objLock)
            {
                // There are three cases. An absent ID is added. An ID mapped to null is
                // overwritten with newTbDldOper. An ID mapped to an operation returns false, hands
                // that operation back in oldTbDldOper and leaves the map unchanged.
                if (mDownloadTBsCollection.ContainsKey(tbId))
                {
                    oldTbDldOper = mDownloadTBsCollection[tbId];
                    // 存在旧值，返回
                    if (oldTbDldOper != null)
                    {
                        return false;
                    }
                    else
                    {
                        mDownloadTBsCollection[tbId] = newTbDldOper;
                    }
                }
                else
                {
                    mDownloadTBsCollection.Add(tbId, newTbDldOper);
                }
            }
            return true;
        }

        /// <summary>
        /// 移除对象
        /// </summary>
        /// <param name="tbId"></param>
        public void RemoveDownloadTB(string tbId)
        {
            lock (objLock)
            {
                if (mDownloadTBsCollection.ContainsKey(tbId))
                {
                    mDownloadTBsCollection.Remove(tbId);
                }
            }
        }

        /// <summary>
        /// 移除对象
        /// </summary>
        /// <param name="tbId"></param>
        public bool TryRemoveDownloadTB(string tbId, out TBDownloadOperate tbDldOper)
        {
            tbDldOper = null;
            lock (objLock)
            {
                if (mDownloadTBsCollection.ContainsKey(tbId))
                {
                    // The removed value is handed out even when it is null, and true still reports
                    // that the key was present.
                    tbDldOper = mDownloadTBsCollection[tbId];
                    mDownloadTBsCollection.Remove(tbId);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取教材的下载进度
        /// </summary>
        /// <param name="tbId"></param>
        public int GetDownloadTBProgress(string tbId)
        {
            int progress = 0;
            lock (objLock)
            {
                // IsDownloadTBsContainsTB takes objLock again, which works because a C# lock is
                // re-entrant on the same thread. A missing ID or a null entry gives 0.
                if (IsDownloadTBsContainsTB(tbId) && mDownloadTBsCollection[tbId] != null)
                {
                    progress = mDownloadTBsCollection[tbId].TransProgress;
                }
            }
            return progress;
        }

        /// <summary>
        /// 获取教材的数量
        /// </summary>
        public int GetDoloadCount()
        {
            lock (objLock)
            {
                // Entries mapped to null are counted as well.
                return mDownloadTBsCollection.Count;
            }
        }
    }
}
