/*
 * Declares the data-access methods for chapter download records of textbooks, keyed by user ID,
 * textbook ID and a book generation string that defaults to "35". As shown, each query returns
 * null or zero, and each update, insert and delete method returns without touching any store.
 * Callers must therefore handle a null list and a zero state.
 */
using System.Collections.Generic;
using SELMELIO.Models;
using SELMELIO.Logs;

namespace SELMELIO.Data
{
    public class TransferChaptersDataAccess35
    {
        #region 单例
        private static TransferChaptersDataAccess35 singleIns = null;
        #endregion

        #region 从数据库获取后台教材章中下载信息
        /// <summary>
        /// bookGen=35为老版教材ID，
        /// </summary>
        public TransferChapterModelList GetTransedChapters(string userId, string tbId, string bookGen = "35")
        {
            return null;
        }

        /// <summary>
        /// Unlike the overload above, this lookup takes no userId, and it returns null for any
        /// arguments.
        /// </summary>
        public TransferChapterModelList GetTransedChapters2(string tbId, string bookGen = "35")
        {
            return null;
        }

        /// <summary>
        /// Here bookGenList defaults to null rather than to a list holding "35", and the method
        /// returns null.
        /// </summary>
        public List<TransferChapterModel> GetTransedChapters(List<string> lstTbid, List<string> bookGenList = null)
        {
            return null;
        }
        #endregion

        #region 查询某个章节的下载状态
        /// <summary>
        /// Returns 0 for every chapter, so a caller cannot tell this result apart from a stored
        /// state of 0.
        /// </summary>
        public int GetTransState(string userId, string tbId, string chapterId, string bookGen = "35")
        {
            return 0;
        
        }
        #endregion

        #region 更新下载状态
        public void UpdateTransState(string userId, string tbId, string chapterID, int nTransState, string bookGen = "35")
        {
        }
        #endregion

        #region 插入章节下载数据
        public void InsertTransChapterInfo(TransferChapterModel transChapterMdl)
        {
        }
        public void InsertTransChapters(TransferChapterModelList lstTransChapter)
        {
        }
        #endregion

        #region 删除章节下载数据
        public void DeleteTransChaptersByBookID(string userId, string tbId, string bookGen = "35")
        {
        }
        #endregion

        /// <summary>
        /// Returns null for any user or textbook, so callers iterating the result must check for
        /// null first.
        /// </summary>
        public List<TransferChapterModel> GetDownloadChapter(string userId, string tbId, string bookGen = "35")
        {
            return null;
        }
    }
}
