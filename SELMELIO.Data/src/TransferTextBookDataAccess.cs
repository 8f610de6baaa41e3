using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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

        #region 下载队列 (lantevan.sdk.transfer)

        private readonly ShardingFile mShardingFile = new ShardingFile();

        /// <summary>
        /// Folders of deleted books that could not be removed yet.
        /// </summary>
        public ShardingFile ShardingFile
        {
            get { return mShardingFile; }
        }

        /// <summary>
        /// Every textbook's download row.
        /// </summary>
        public List<TransferTextbookModel> GetTextbookList()
        {
            return this.GetModels<TransferTextbookModel>((x, o) => 0, x => true);
        }

        /// <summary>
        /// Writes every row of the list.
        /// </summary>
        public void TextbookListSave(List<TransferTextbookModel> list)
        {
            list.ForEach(InsertTextbooksInfo);
        }

        /// <summary>
        /// The shown size of a stored book, its two parts together.
        /// </summary>
        public string GetFileSizeByTBId(string tbId)
        {
            TransferTextbookModel model = this.GetModel<TransferTextbookModel>((x, o) => 0, x => x.ID == tbId);
            return model == null ? GetFileSize(0, 0) : GetFileSize(model.Size1, model.Size2);
        }

        /// <summary>
        /// Two sizes in bytes shown together in MB, e.g. "1.5M".
        /// </summary>
        public static string GetFileSize(long size1, long size2)
        {
            return ((size1 + size2) / 1048576d).ToString("0.##", CultureInfo.InvariantCulture) + "M";
        }

        /// <summary>
        /// Deletes the book's folder on a pool thread; a folder that can't be removed now is kept
        /// in the sharding list for a later try.
        /// </summary>
        public static Task DeleteTBookDirAsync(TransferTextbookModel textbook, ShardingFile shardingFile)
        {
            string dir = textbook.LocalPath;
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                    return;
                try
                {
                    Directory.Delete(dir, true);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("DeleteTBookDirAsync " + dir + ": " + ex.Message);
                    shardingFile.Add(dir);
                }
            });
        }

        /// <summary>
        /// For each downloaded book that is not deleted, whether the book's stored versions are
        /// newer than the versions it was downloaded at.
        /// </summary>
        public TBIsUpdateResultModel GetIsUpdate()
        {
            List<TextbookModel> books = this.GetModels<TextbookModel>((x, o) => 0, x => true);
            return new TBIsUpdateResultModel
            {
                LstTbUpdate = GetTextbookList().Where(t => !t.IsDeleted).Select(t =>
                {
                    TextbookModel book = books.FirstOrDefault(b => b.ID == t.ID);
                    return new TBIsUpdateModel { Tbid = t.ID, IsUpdate = book != null && (book.TbVersion > t.TbVersion || book.ResVersion > t.ResVersion) };
                }).ToList()
            };
        }

        /// <summary>
        /// Books marked "1" are to be downloaded again: they take the stored book's versions and
        /// count as not finished.
        /// </summary>
        public void updateByTBIdList(Dictionary<string, string> tbIdList)
        {
            List<TextbookModel> books = this.GetModels<TextbookModel>((x, o) => 0, x => true);
            foreach (TransferTextbookModel model in GetTextbookList().Where(t => tbIdList.ContainsKey(t.ID) && tbIdList[t.ID] == "1"))
            {
                TextbookModel book = books.FirstOrDefault(b => b.ID == model.ID);
                if (book != null)
                {
                    model.TbVersion = book.TbVersion;
                    model.ResVersion = book.ResVersion;
                }
                model.IsOnfinished = false;
                model.TransProgress = 0;
                InsertTextbooksInfo(model);
            }
        }

        #endregion

        #region 书本打开记录

        /// <summary>
        /// The book's row of textbook_transfer, or null.
        /// </summary>
        public TransferTextbookEntity QueryTextbookInfoByIdObj(string tbId)
        {
            return this.GetModel<TransferTextbookEntity>((x, o) => 0, x => x.TextbookId == tbId);
        }

        /// <summary>
        /// Keeps the book's last synced data of a type (FDF) and whether it is synced.
        /// </summary>
        public void UpdateOtherData(string tbId, string data, int sync, string type)
        {
            UpdateTextbookEntity(tbId, e =>
            {
                e.OtherType = type;
                e.OtherData = data;
                e.OtherSync = sync;
            });
        }

        public void UpdateResVersion(string tbId, string resVersion)
        {
            UpdateTextbookEntity(tbId, e => e.ResVersion = resVersion);
        }

        public void UpdateBookState(string tbId, string state)
        {
            UpdateTextbookEntity(tbId, e => e.State = state);
        }

        /// <summary>
        /// Changes the book's row, adding it when absent.
        /// </summary>
        private void UpdateTextbookEntity(string tbId, Action<TransferTextbookEntity> change)
        {
            TransferTextbookEntity entity = QueryTextbookInfoByIdObj(tbId) ?? new TransferTextbookEntity { TextbookId = tbId };
            change(entity);
            this.Update(entity, x => x.TextbookId == tbId);
        }

        #endregion

        private static TransferTextbookModelList ToList(List<TransferTextbookModel> models)
        {
            TransferTextbookModelList list = new TransferTextbookModelList();
            models.ForEach(list.Add);
            return list;
        }
    }
}
