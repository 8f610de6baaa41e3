using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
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
            return ToList(this.GetModels<TransferTextbookModel>((x, o) => 0, x => x.ID == tbId));
        }

        /// <summary>
        /// Takes a user id as well as the id list, unlike the journal overload: that user's rows of
        /// the listed textbooks.
        /// </summary>
        public List<TransferTextbookModel> GetAllUserDownloadedTextbooks(List<string> lstTbid, string userId)
        {
            return this.GetModels<TransferTextbookModel>((x, o) => 0, x => x.UserID == userId && lstTbid.Contains(x.ID));
        }

        /// <summary>
        /// 用户已经下载和下载进度
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public TransferTextbookModelList GetUserDownloadedTextbooks(string userId)
        {
            return ToList(this.GetModels<TransferTextbookModel>((x, o) => 0, x => x.UserID == userId));
        }

        /// <summary>
        /// 获得指定课本信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="bookid"></param>
        /// <returns></returns>
        public TransferTextbookModel GetUserDownloadedbookData(string userId, string bookid)
        {
            // Null means no record for this user and book id.
            return this.GetModel<TransferTextbookModel>((x, o) => 0, x => x.UserID == userId && x.ID == bookid);
        }

        /// <summary>
        /// 用户已经下载完的课本
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public TransferTextbookModelList GetUserDownloadedFinishTextbooks(string userId)
        {
            // Finished means the progress reached 100, which the download writes on completion.
            return ToList(this.GetModels<TransferTextbookModel>((x, o) => 0, x => x.UserID == userId && x.TransProgress >= 100));
        }

        /// <summary>
        /// 获取转移表中指定课本
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="strID"></param>
        /// <returns></returns>
        public TransferTextbookModel GetTransTextBook(string userId, string strID)
        {
            return GetUserDownloadedbookData(userId, strID);
        }


        /// <summary>
        /// 更新转移表中课本下载状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="strID"></param>
        /// <param name="nTransState"></param>
        public void UpdateTransStateTypeByID(string userId, string strID, int nTransState, int nTransType, int nProgress, int downloadRes = 1)
        {
            TransferTextbookModel model = GetTransTextBook(userId, strID);
            if (model == null)
            {
                return;
            }
            model.TransState = nTransState;
            model.TransType = nTransType;
            model.TransProgress = nProgress;
            model.IsDownloadResource = downloadRes;
            InsertTextbooksInfo(model);
        }

        /// <summary>
        /// Progress value is accepted without any range check.
        /// </summary>
        public void UpdateTransProcessByID(string userId, string strID, int nTransProcess)
        {
            TransferTextbookModel model = GetTransTextBook(userId, strID);
            if (model != null)
            {
                model.TransProgress = nTransProcess;
                InsertTextbooksInfo(model);
            }
        }

        /// <summary>
        /// Open time is passed as a string; no format is parsed or checked.
        /// </summary>
        public void UpdateOpenTimeByID(string userId, string strID, string strOpentime)
        {
            TransferTextbookModel model = GetTransTextBook(userId, strID);
            if (model != null)
            {
                model.OpenTextBookTime = strOpentime;
                InsertTextbooksInfo(model);
            }
        }



        /// <summary>
        /// Writes the user's row of the textbook, adding it when absent; unlike
        /// InsertTransTextbooksInfo it gives no success result.
        /// </summary>
        public void InsertTextbooksInfo(TransferTextbookModel textbooks)
        {
            this.Update(textbooks, x => x.UserID == textbooks.UserID && x.ID == textbooks.ID);
        }

        /// <summary>
        /// 添加下载课本信息
        /// </summary>
        /// <param name="textbooks"></param>
        public bool InsertTransTextbooksInfo(TransferTextbookModel textbooks)
        {
            return this.Update(textbooks, x => x.UserID == textbooks.UserID && x.ID == textbooks.ID) > 0;
        }

        /// <summary>
        /// 删除下载课本
        /// </summary>
        /// <param name="ID"></param>
        public void DeleteTransTextbooks(string userId, string ID)
        {
            this.Delete<TransferTextbookModel>(x => x.UserID == userId && x.ID == ID);
        }

        private static TransferTextbookModelList ToList(List<TransferTextbookModel> models)
        {
            TransferTextbookModelList list = new TransferTextbookModelList();
            models.ForEach(list.Add);
            return list;
        }
    }
}
