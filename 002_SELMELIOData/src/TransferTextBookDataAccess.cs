using System.Collections.Generic;
using SELMELIO.Models;
using SELMELIO.Logs;

namespace SELMELIO.Data
{
    /// <summary>
    /// 课本信息转移
    /// </summary>
    public class TransferTextBookDataAccess
    {
        /// <summary>
        /// Lock object is never taken by any member of this class, so calls run without
        /// serialization.
        /// </summary>
        private static object objlock = new object();
        /// <summary>
        /// Stays null unless assigned elsewhere in the assembly; this class never creates it.
        /// </summary>
        internal static TransferTextBookDataAccess Instance = null;

        /// <summary>
        /// 所有用户已经下载的课本
        /// </summary>
        /// <param name="tbId"></param>
        /// <returns></returns>
        public TransferTextbookModelList GetAllUserDownloadedTextbooks(string tbId)
        {
            // Always null, never an empty list, so callers must null-check before iterating.
            return null;
        }

        /// <summary>
        /// Takes a user id as well as the id list, unlike the journal overload; returns null for
        /// any input.
        /// </summary>
        public List<TransferTextbookModel> GetAllUserDownloadedTextbooks(List<string> lstTbid, string userId)
        {
            return null;

        }

        /// <summary>
        /// 用户已经下载和下载进度
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public TransferTextbookModelList GetUserDownloadedTextbooks(string userId)
        {
            // Returns null even for a user with downloads, so progress cannot be read from here.
            return null;
        }

        /// <summary>
        /// 获得指定课本信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="bookid"></param>
        /// <returns></returns>
        public TransferTextbookModel GetUserDownloadedbookData(string userId, string bookid)
        {
            // Null means no record for this user and book id; every call currently gets it.
            return null;
        }

        /// <summary>
        /// 用户已经下载完的课本
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public TransferTextbookModelList GetUserDownloadedFinishTextbooks(string userId)
        {
            // Finished-only view; returns null like the unfiltered query, so the two cannot be
            // told apart.
            return null;
        }

        /// <summary>
        /// 获取转移表中指定课本
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="strID"></param>
        /// <returns></returns>
        public TransferTextbookModel GetTransTextBook(string userId, string strID)
        {
            // Always null, so a caller cannot distinguish a missing textbook from any other case.
            return null;
        }


        /// <summary>
        /// 更新转移表中课本下载状态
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
        /// Stores nothing; unlike InsertTransTextbooksInfo it gives no success result.
        /// </summary>
        public void InsertTextbooksInfo(TransferTextbookModel textbooks)
        {

        }

        /// <summary>
        /// 添加下载课本信息
        /// </summary>
        /// <param name="textbooks"></param>
        public bool InsertTransTextbooksInfo(TransferTextbookModel textbooks)
        {
            // Reports success without storing, so a later lookup of the same id still returns
            // null.
            return true;
        }

        /// <summary>
        /// 删除下载课本
        /// </summary>
        /// <param name="ID"></param>
        public void DeleteTransTextbooks(string userId, string ID)
        {
        }

    }
}
