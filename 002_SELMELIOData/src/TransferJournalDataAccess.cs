using System.Collections.Generic;
using SELMELIO.Logs;
using SELMELIO.Models;

namespace SELMELIO.Data
{
    /// <summary>
    /// 杂志信息转移
    /// </summary>
    public class TransferJournalDataAccess
    {
        /// <summary>
        /// Lock object is never taken by any member of this class, so calls run without
        /// serialization.
        /// </summary>
        private static object objlock = new object();
        /// <summary>
        /// Stays null unless assigned elsewhere in the assembly; this class never creates it.
        /// </summary>
        internal static TransferJournalDataAccess Instance = null;

        /// <summary>
        /// 所有用户已经下载的杂志
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public TransferJournalModelList GetAllUserDownloadedJournals(string Id)
        {
            // Always null, never an empty list, so callers must null-check before iterating.
            return null;
        }

        /// <summary>
        /// Overload keyed by a list of ids; returns null whatever the list holds, including empty
        /// or null.
        /// </summary>
        public List<TransferJournalModel> GetAllUserDownloadedJournals(List<string> lstTbid)
        {
            return null;

        }

        /// <summary>
        /// 用户已经下载和下载进度
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public TransferJournalModelList GetUserDownloadedJournals(string userId)
        {
            // Returns null even for a user with downloads, so progress cannot be read from here.
            return null;
        }

        /// <summary>
        /// 获得指定杂志信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="bookid"></param>
        /// <returns></returns>
        public TransferJournalModel GetUserDownloadedJournalData(string userId, string bookid)
        {
            // Null means no record for this user and book id; every call currently gets it.
            return null;
        }

        /// <summary>
        /// 用户已经下载完的杂志
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public TransferJournalModelList GetUserDownloadedFinishJournals(string userId)
        {
            // Finished-only view; returns null like the unfiltered query, so the two cannot be
            // told apart.
            return null;
        }

        /// <summary>
        /// 获取转移表中指定杂志
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="strID"></param>
        /// <returns></returns>
        public TransferJournalModel GetTransJournal(string userId, string strID)
        {
            // Always null, so a caller cannot distinguish a missing journal from any other case.
            return null;
        }


        /// <summary>
        /// 更新转移表中杂志下载状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="strID"></param>
        /// <param name="nTransState"></param>
        public void UpdateTransStateTypeByID(string userId, string strID, int nTransState, int nTransType, int nProgress, int downloadRes = 1)
        {
        }

        /// <summary>
        /// Progress value is accepted without any range check and nothing is stored.
        /// </summary>
        public void UpdateTransProcessByID(string userId, string strID, int nTransProcess)
        {
        }

        /// <summary>
        /// Open time is passed as a string; no format is parsed or checked.
        /// </summary>
        public void UpdateOpenTimeByID(string userId, string strID, string strOpentime)
        {
        }

        /// <summary>
        /// Accepts a journal model despite the textbook name and stores nothing.
        /// </summary>
        public void InsertTextbooksInfo(TransferJournalModel textbooks)
        {
        }

        /// <summary>
        /// 添加下载杂志信息
        /// </summary>
        /// <param name="textbooks"></param>
        public bool InsertTransJournalsInfo(TransferJournalModel textbooks)
        {
            // Reports success without storing, so a later lookup of the same id still returns
            // null.
            return true;
        }

        /// <summary>
        /// 删除下载杂志
        /// </summary>
        /// <param name="ID"></param>
        public void DeleteTransJournals(string userId, string ID)
        {
        }



    }
}
