/*
 * Loads the JSON data files unpacked from a textbook package into the local database, one method
 * per file, each returning whether it ran. InitData must be called first. It reads the book-state
 * file and stores the package's user id and textbook id, and the state, chapter, chapter-state,
 * catalog and resource imports then use these as keys for removing old rows before inserting new
 * ones. Each import reads its file through PackHelper.ReadFile2Json, deserializes it with Json.NET
 * into a model or model list, and hands it to the matching data-access object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SELMELIO.ZalreMex.Common;
using Newtonsoft.Json;
using SELMELIO.ZalreMex.Model;
using SELMELIO.CalveNix;
using SELMELIO.Models;
using SELMELIO.Data;
using SELMELIO.Attributes;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.PackPorts
{
    /// <summary>
    /// 导入zip文件夹中信息处理方法
    /// </summary>
    public class ImportTbFiles
    {
        #region 私有字段
        private TextBookCatalogDataAccess mTCDAOper = null;//教材目录操作类
        private TextbooksDataAccess mTbDAOper = null;//教材操作类
        private ChaptersDataAccess mChapterDAOper = null;//章节操作类
        private ResourcesDataAccess mResDAOper = null;//教材资源操作类
        private TransferTextBookDataAccess mTransTbDAOper = null;//迁移教材操作类
        private TransferChaptersDataAccess mTransChapterDAOper = null;//迁移章节操作类
        private PackHelper mPackOper = null;
        /// <summary>
        /// Set by InitData from the package's book-state file, not from the signed-in user. It keys
        /// the book-state and chapter-state deletes.
        /// </summary>
        private string mUserId;
        /// <summary>
        /// Set by InitData and null until it succeeds. The state, chapter, chapter-state, catalog
        /// and resource imports all delete or look up rows by this id.
        /// </summary>
        private string mTextBookId = null;
        private bool mIsCancel = false;//是否取消
        private string mTbName = null;//教材名称
        #endregion 私有字段

        #region 公共属性

        /// <summary>
        /// 获取或设置当前导入用户的Id
        /// </summary>
        public string UserId
        {
            get { return mUserId; }
            set { mUserId = value; }
        }
        /// <summary>
        /// 获取或设置书本Id
        /// </summary>
        public string TextBookId
        {
            get { return mTextBookId; }
            set { mTextBookId = value; }
        }
        /// <summary>
        /// 获取或设置是否取消
        /// </summary>
        public bool IsCancel
        {
            get { return mIsCancel; }
            set { mIsCancel = value; }
        }
        /// <summary>
        /// 教材名称
        /// </summary>
        public string TbName
        {
            get { return mTbName; }
            set { mTbName = value; }
        }
        #endregion 公共属性

        #region 公共方法
        /// <summary>
        /// 构造方法中初始化数据操作类实例
        /// </summary>
        public ImportTbFiles()
        {
            // The data-access helpers are built once here. Apart from calling InitData first, the
            // import methods need no further setup on the same instance.
            mTCDAOper = new TextBookCatalogDataAccess();
            mTbDAOper = new TextbooksDataAccess();
            mChapterDAOper = new ChaptersDataAccess();
            mResDAOper = new ResourcesDataAccess();
            mTransTbDAOper = new TransferTextBookDataAccess();
            mTransChapterDAOper = new TransferChaptersDataAccess();
            mPackOper = new PackHelper();
        }
        /// <summary>
        /// 初始化根据bookstateInfo初始化用户名和书本id；
        /// </summary>
        /// <param name="bookStateJsonFile"></param>
        /// <returns></returns>
        public bool InitData(string bookStateJsonFile)
        {
            bool result = false;
            // A missing file returns false without touching UserId or TextBookId, so any values
            // from an earlier call stay in place.
            if (!File.Exists(bookStateJsonFile))
            {
                return result;
            }

            string val = mPackOper.ReadFile2Json(bookStateJsonFile);
            TransferTextbookModel bookStateInfo = JsonConvert.DeserializeObject<TransferTextbookModel>(val);
            // ImportTbManager compares this id with the current user before any database write, so
            // a package from another user stops here.
            this.UserId = bookStateInfo.UserID;
            this.TextBookId = bookStateInfo.TextBookId;
            result = true;
            return result;
        }
        /// <summary>
        /// 判断是否为已存在的导入
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public bool IsImportExists(string userId, string bookId)
        {
            bool result = false;
            // Any non-null transfer-textbook row for this user and book counts as an earlier
            // import of the same book.
            TransferTextbookModel transTb = mTransTbDAOper.GetTransTextBook(userId, bookId);
            if (transTb != null) result = true;
            return result;
        }
        /// <summary>
        /// 导入教材状态信息
        /// </summary>
        /// <param name="jsonFullName"></param>
        /// <returns></returns>
        public bool ImportBookStateInfo(string jsonFullName)
        {
            bool result = false;
            if (!File.Exists(jsonFullName))
            {
                return result;
            }

            string json = mPackOper.ReadFile2Json(jsonFullName);
            // bookInfo is inserted as read, except for the two timestamps. The delete below keys
            // on UserId and TextBookId from InitData, not on bookInfo's own fields.
            TransferTextbookModel bookInfo = JsonConvert.DeserializeObject<TransferTextbookModel>(json);
            // Both timestamps are overwritten with the local import time, so the values stored in
            // the package are not kept.
            string now = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
            bookInfo.DownloadTime = now;
            bookInfo.OpenTextBookTime = now;

            //删除原有记录
            mTransTbDAOper.DeleteTransTextbooks(this.UserId, this.TextBookId);
            //插入新记录
            mTransTbDAOper.InsertTransTextbooksInfo(bookInfo);
            result = true;
            return result;
        }
        /// <summary>
        /// 导入教材目录信息
        /// </summary>
        /// <param name="jsonFullName"></param>
        /// <returns></returns>
        public bool ImportTextbookCatalogInfo(string jsonFullName)
        {
            bool result = false;
            // Unlike the other imports, this one has no file-existence check. Any exception from
            // reading, parsing or the database calls is caught and reported as false.
            try
            {
                string json = mPackOper.ReadFile2Json(jsonFullName);
                // The custom contract resolver is used only for the catalog; the other imports
                // deserialize with Json.NET's default settings.
                var lstTbCatalog = JsonConvert.DeserializeObject<List<TextbookCatalogModel>>(json,
                    new JsonSerializerSettings()
                    {
                        ContractResolver = new DataFieldContractResolver()
                    });
                var lstCurTbCatalog = mTCDAOper.GetTextbookCatalogAnnotsInfoByTextbookId(this.TextBookId);
                // Catalog rows are inserted only when the book has none yet. When rows already
                // exist, they are kept, the package's list is dropped, and the method still
                // returns true.
                if (lstCurTbCatalog == null || lstCurTbCatalog.Count == 0)
                {
                    mTCDAOper.InsertTextbookCatalogAnnots(lstTbCatalog);
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 导入教材信息
        /// </summary>
        /// <param name="jsonFullName"></param>
        /// <returns></returns>
        public bool ImportBookInfo(string jsonFullName)
        {
            bool result = false;
            if (!File.Exists(jsonFullName))
            {
                return result;
            }

            string json = mPackOper.ReadFile2Json(jsonFullName);
            // Unlike the other imports, the old textbook row is removed by the ID read from this
            // file, not by TextBookId. A null deserialization result passes null to the delete.
            TextbookModel bookInfo = JsonConvert.DeserializeObject<TextbookModel>(json);

            //删除原有记录
            mTbDAOper.DeleteLocalTextbooks(bookInfo == null ? null : bookInfo.ID);
            //插入新记录
            mTbDAOper.InsertTextbooksInfo(bookInfo);

            result = true;
            return result;
        }
        /// <summary>
        /// 导入教材章节信息
        /// </summary>
        /// <param name="jsonFullName"></param>
        /// <returns></returns>
        public bool ImportChaptersInfo(string jsonFullName)
        {
            bool result = false;
            if (!File.Exists(jsonFullName))
            {
                return result;
            }

            string json = mPackOper.ReadFile2Json(jsonFullName);
            // The old chapters for TextBookId are removed before the package's list is inserted,
            // so an import replaces the chapters rather than merging them.
            ChaptersModelList chaptersInfo = JsonConvert.DeserializeObject<ChaptersModelList>(json);

            //删除对应TextBookId的章节记录
            mChapterDAOper.DeleteChaptersByTbId(this.TextBookId);

            //插入新的记录
            mChapterDAOper.InsertChapterInfo(chaptersInfo);

            result = true;
            return result;
        }
        /// <summary>
        /// 导入章节迁移信息
        /// </summary>
        /// <param name="jsonFullName"></param>
        /// <returns></returns>
        public bool ImportChaptersDownloadInfo(string jsonFullName)
        {
            bool result = false;
            if (!File.Exists(jsonFullName))
            {
                return result;
            }

            string json = mPackOper.ReadFile2Json(jsonFullName);
            // Chapter-state rows are scoped by both UserId and TextBookId, whereas the chapter
            // rows above are scoped by TextBookId only.
            TransferChapterModelList chaptersInfo = JsonConvert.DeserializeObject<TransferChapterModelList>(json);

            //删除对应TextBookId的记录
            mTransChapterDAOper.DeleteTransChaptersByBookID(this.UserId, this.TextBookId);

            //插入新的记录
            mTransChapterDAOper.InsertTransChapters(chaptersInfo);

            result = true;
            return result;
        }
        /// <summary>
        /// 导入资源文件信息
        /// </summary>
        /// <param name="jsonFullName"></param>
        /// <returns></returns>
        public bool ImportResourcesInfo(string jsonFullName)
        {
            // There is no existence check and no catch here. The method returns true whenever the
            // calls complete, and any exception propagates to the caller.
            string json = mPackOper.ReadFile2Json(jsonFullName);
            YResourcesModelList resList = JsonConvert.DeserializeObject<YResourcesModelList>(json);

            //删除对应TextBookId的资源记录
            mResDAOper.DelResourcesByTbid(this.TextBookId);

            mResDAOper.InsertResources(resList, false);

            return true;
        }
        #endregion 公共方法
    }
}
