using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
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
            return ToList(this.GetModels<TransferJournalModel>((x, o) => 0, x => x.ID == Id));
        }

        /// <summary>
        /// Overload keyed by a list of ids: the rows of all users for those journals.
        /// </summary>
        public List<TransferJournalModel> GetAllUserDownloadedJournals(List<string> lstTbid)
        {
            return this.GetModels<TransferJournalModel>((x, o) => 0, x => lstTbid.Contains(x.ID));
        }

        /// <summary>
        /// 用户已经下载和下载进度
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public TransferJournalModelList GetUserDownloadedJournals(string userId)
        {
            return ToList(this.GetModels<TransferJournalModel>((x, o) => 0, x => x.UserID == userId));
        }

        /// <summary>
        /// 获得指定杂志信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="bookid"></param>
        /// <returns></returns>
        public TransferJournalModel GetUserDownloadedJournalData(string userId, string bookid)
        {
            // Null means no record for this user and book id.
            return this.GetModel<TransferJournalModel>((x, o) => 0, x => x.UserID == userId && x.ID == bookid);
        }

        /// <summary>
        /// 用户已经下载完的杂志
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public TransferJournalModelList GetUserDownloadedFinishJournals(string userId)
        {
            // Finished means the progress reached 100, as for textbooks.
            return ToList(this.GetModels<TransferJournalModel>((x, o) => 0, x => x.UserID == userId && x.TransProgress >= 100));
        }

        /// <summary>
        /// 获取转移表中指定杂志
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="strID"></param>
        /// <returns></returns>
        public TransferJournalModel GetTransJournal(string userId, string strID)
        {
            return GetUserDownloadedJournalData(userId, strID);
        }


        /// <summary>
        /// 更新转移表中杂志下载状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="strID"></param>
        /// <param name="nTransState"></param>
        public void UpdateTransStateTypeByID(string userId, string strID, int nTransState, int nTransType, int nProgress, int downloadRes = 1)
        {
            TransferJournalModel model = GetTransJournal(userId, strID);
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
            TransferJournalModel model = GetTransJournal(userId, strID);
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
            TransferJournalModel model = GetTransJournal(userId, strID);
            if (model != null)
            {
                model.OpenTextBookTime = strOpentime;
                InsertTextbooksInfo(model);
            }
        }

        /// <summary>
        /// Accepts a journal model despite the textbook name: writes the user's row of the journal,
        /// adding it when absent.
        /// </summary>
        public void InsertTextbooksInfo(TransferJournalModel textbooks)
        {
            this.Update(textbooks, x => x.UserID == textbooks.UserID && x.ID == textbooks.ID);
        }

        /// <summary>
        /// 添加下载杂志信息
        /// </summary>
        /// <param name="textbooks"></param>
        public bool InsertTransJournalsInfo(TransferJournalModel textbooks)
        {
            return this.Update(textbooks, x => x.UserID == textbooks.UserID && x.ID == textbooks.ID) > 0;
        }

        /// <summary>
        /// 删除下载杂志
        /// </summary>
        /// <param name="ID"></param>
        public void DeleteTransJournals(string userId, string ID)
        {
            this.Delete<TransferJournalModel>(x => x.UserID == userId && x.ID == ID);
        }

        private static TransferJournalModelList ToList(List<TransferJournalModel> models)
        {
            TransferJournalModelList list = new TransferJournalModelList();
            models.ForEach(list.Add);
            return list;
        }



    }
}
