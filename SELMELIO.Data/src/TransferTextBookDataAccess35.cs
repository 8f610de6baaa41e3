/*
 * Declares the data-access methods for downloaded textbook records. These cover lookups by user,
 * book ID or lists of IDs, and updates to transfer state, type, progress and open time. Most
 * methods take a book generation that defaults to "35". As shown, every lookup returns null and
 * InsertTransTextbooksInfo returns true. Every other method returns without effect, so callers
 * receive no records and the insert always reports success.
 */
using System.Collections.Generic;

using SELMELIO.Logs;
using SELMELIO.Models;

namespace SELMELIO.Data
{
    public class TransferTextBookDataAccess35
    {
        #region 单例
        private static TransferTextBookDataAccess35 singleIns = null;
        #endregion

        #region 查找版本教材
        /// <summary>
        /// When bookGenList is null, no generation is supplied by default, unlike the overloads
        /// that take a single bookGen string.
        /// </summary>
        public TransferTextbookModelList GetAllUserDownloadedTextbooks(string tbId, List<string> bookGenList = null)
        {
            return null;
        }

        public List<TransferTextbookModel> GetAllUserDownloadedTextbooks(List<string> lstTbid ,string bookGen = "35")
        {
            return null;
        }

        public TransferTextbookModelList GetUserDownloadedTextbooks(string userId, List<string> bookGenList = null)
        {
            return null;
        }

        public TransferTextbookModel GetUserDownloadedbookData(string userId,string bookid, string bookGen = "35")
        {
            return null;
        }

        public TransferTextbookModelList GetUserDownloadedFinishTextbooks(string userId, string bookGen = "35")
        {
            return null;
        }

        public TransferTextbookModel GetTransTextBook(string userId, string strID, string bookGen = "35")
        {
            return null;
        }
        #endregion

        #region 更新与删除状态
        /// <summary>
        /// Progress is passed alongside state and type in one call, and downloadRes defaults to 1.
        /// </summary>
        public void UpdateTransStateTypeByID(string userId, string strID, int nTransState, int nTransType, int nProgress, int downloadRes = 1, string bookGen = "35")
        {
        }
        #endregion

        #region 下载进度更新
        public void UpdateTransProcessByID(string userId, string strID, int nTransProcess, string bookGen = "35")
        {
        }
        #endregion

        #region 更新时间
        public void UpdateOpenTimeByID(string userId, string strID, string strOpentime, string bookGen = "35")
        {
        }
        #endregion

        #region 插入新下载数据
        public void InsertTextbooksInfo(TransferTextbookModel textbooks)
        {
        }

        /// <summary>
        /// Returns true for any argument, including null, because the body never reads textbooks.
        /// </summary>
        public bool InsertTransTextbooksInfo(TransferTextbookModel textbooks)
        {
            return true;
        }
        #endregion

        #region 删除下载
        public void DeleteTransTextbooks(string userId, string ID, string bookGen = "35")
        {
        }
        #endregion

        #region
        /// <summary>
        /// The parameterless constructor does no setup of its own.
        /// </summary>
        public TransferTextBookDataAccess35()
        {
        }
        #endregion
    }
}
