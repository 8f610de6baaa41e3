/*
 * Writes the data of one textbook to a destination folder as separate serialized text files: book
 * info, per-user book state, catalog annotations, chapters, per-user chapter download state, book
 * resources, and a list of user resources passed in by the caller. Each method follows the same
 * path. A data-access object fetches the records, JsonHelper turns them into text, and PackHelper
 * supplies a file name and writes the text to destPath combined with that name. The methods are
 * independent and can run in any order, but the two per-user ones read
 * CommonParamter.Instance.LoginUserId, so a login id must be set first.
 */
using System;
using System.Collections.Generic;

using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.CalveNix;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Model;
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.PackPorts
{
   /// <summary>
   /// The helpers are created once per exporter and reused by every call, and no other state is
   /// kept between exports, so one instance can export several books in turn.
   /// </summary>
   public class  ExportTbFiles
    {
        TextBookCatalogDataAccess mTCDAOper;
        TextbooksDataAccess mTbDAOper;
        ChaptersDataAccess mChapterDAOper;
        ResourcesDataAccess mResDAOper;
        TransferTextBookDataAccess mTransTbDAOper;
        TransferChaptersDataAccess mTransChapterDAOper;
        JsonHelper mJsonOper;
        PackHelper mPackOper;

        public ExportTbFiles()
        {
            // All six data-access objects and both helpers are built eagerly here, even if the
            // caller uses only one export.
            mTCDAOper = new TextBookCatalogDataAccess();
            mTbDAOper = new TextbooksDataAccess();
            mChapterDAOper = new ChaptersDataAccess();
            mResDAOper = new ResourcesDataAccess();
            mTransTbDAOper = new TransferTextBookDataAccess();
            mTransChapterDAOper = new TransferChaptersDataAccess();
            mJsonOper = new JsonHelper();
            mPackOper = new PackHelper();
        }

        /// <summary>
        /// 生成教材状态Json并保存到目标路径下文件夹
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="destPath"></param>
        /// <returns></returns>
        public bool ExportBookStateInfo(string bookId,  string destPath)
        {
            // The state record is looked up by the logged-in user together with the book, so the
            // same bookId can give different files for different users.
            TransferTextbookModel semBook = mTransTbDAOper.GetTransTextBook(CommonParamter.Instance.LoginUserId, bookId);
            string bookStateJson = mJsonOper.ScriptSerialize<TransferTextbookModel>(semBook);
            // Only a null or empty serialization result returns false without writing. Exceptions
            // from the lookup, the serializer or the file write are not caught here and reach the
            // caller.
            if (!String.IsNullOrEmpty(bookStateJson))
            {
                // Path.Combine joins the folder with PackHelper's file name. If that name were a
                // rooted path, Combine would return it alone and ignore destPath.
                string filePath = System.IO.Path.Combine(destPath, mPackOper.BookStateJson);//bookJson存放路径
                mPackOper.SaveJson2File(bookStateJson, filePath);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 生成教材目录树附属信息Json并保存到目标路径下文件夹
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="destPath"></param>
        /// <returns></returns>
        public bool ExportTextbookCatalogInfo(string bookId, string destPath)
        {
            bool result = false;
            // This is the only export wrapped in a try. Any failure is logged with its message and
            // reported as false rather than thrown.
            try
            {
                List<TextbookCatalogModel> lstCorrectTCAnnots = mTCDAOper.GetTextbookCatalogAnnotsInfoByTextbookId(bookId);
                // Count >= 0 holds for every non-null list, so an empty catalog still goes on to
                // be serialized and written. Only a null list skips the write.
                if (lstCorrectTCAnnots != null && lstCorrectTCAnnots.Count >= 0)
                {
                    string currentchapters = mJsonOper.ListToJson<TextbookCatalogModel>(lstCorrectTCAnnots);
                    if (currentchapters != String.Empty)
                    {
                        string currentChaptersPath = System.IO.Path.Combine(destPath, mPackOper.TextbookCatalogAnnotsJson);//TextbookCatalogAnnotsJson存放路径
                        mPackOper.SaveJson2File(currentchapters, currentChaptersPath);
                        result = true;
                        // Returns true as soon as the file is written. Every other path falls
                        // through to the false default below.
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("Export ExportTextbookCatalogInfo Error:" + ex.Message);
            }
            return result;
        }
        /// <summary>
        /// 生成教材基本信息Json并保存到目标路径下文件夹
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="destPath"></param>
        /// <returns></returns>
        public bool ExportBookInfo(string bookId, string destPath)
        {
            // Unlike the state export, this lookup uses the book id only and does not depend on
            // the logged-in user.
            TextbookModel semBook = mTbDAOper.GetTexbooksInfoByID(bookId);
            string bookJson = mJsonOper.ScriptSerialize<TextbookModel>(semBook);
            if (!String.IsNullOrEmpty(bookJson))
            {
                string filePath = System.IO.Path.Combine(destPath, mPackOper.BookJson);//bookJson存放路径
                mPackOper.SaveJson2File(bookJson, filePath);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 生成章节信息Json并保存到目标路径下文件夹
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="destPath"></param>
        /// <returns></returns>
        public bool ExportChaptersInfo(string bookId, string destPath)
        {
            bool result = false;
            ChaptersModelList lstChapters = mChapterDAOper.GetChaptersByTbId(bookId);
            // An empty chapter list returns false and writes no file, so a book with no chapters
            // leaves no chapters file in destPath.
            if (lstChapters != null && lstChapters.Count > 0)
            {
                string currentchapters = mJsonOper.ObservableCollectionToJson<ChaptersModel>(lstChapters);
                if (!String.IsNullOrEmpty(currentchapters))
                {
                    string currentChaptersPath = System.IO.Path.Combine(destPath, mPackOper.ChaptersJson);//ChaptersJson存放路径
                    mPackOper.SaveJson2File(currentchapters, currentChaptersPath);
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// 生成单元（章节）下载状态信息Json并保存到目标路径下文件夹
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="destPath"></param>
        /// <returns></returns>
        public bool ExportChaptersDownloadInfo(string bookId, string destPath)
        {
            bool result = false;
            // The logged-in user's id and the book id together select the rows. Two users
            // exporting the same book therefore get files built from their own transfer records.
            TransferChapterModelList lstChapters = mTransChapterDAOper.GetTransedChapters(CommonParamter.Instance.LoginUserId, bookId);
            if (lstChapters != null && lstChapters.Count > 0)
            {
                string currentchapters = mJsonOper.ObservableCollectionToJson<TransferChapterModel>(lstChapters);
                if (!String.IsNullOrEmpty(currentchapters))
                {
                    string currentChaptersPath = System.IO.Path.Combine(destPath, mPackOper.ChaptersStateJson);//ChaptersStateJson存放路径
                    mPackOper.SaveJson2File(currentchapters, currentChaptersPath);
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// 生成教材资源Json并保存到目标路径下文件夹
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="destPath"></param>
        public void ExportResourcesInfo(string bookId, string destPath)
        {
            // Returns nothing, so a caller cannot tell whether a resources file was written. A
            // null or empty list, or an empty serialization, writes no file without any signal.
            YResourcesModelList lstResources = mResDAOper.GetResourcesInfoByTbid(bookId);
            if (lstResources != null && lstResources.Count > 0)
            {
                string resourcesJson = mJsonOper.ObservableCollectionToJson<YResourcesModel>(lstResources);
                if (!String.IsNullOrEmpty(resourcesJson))
                {
                    string resourcesPath = System.IO.Path.Combine(destPath, mPackOper.ResourcesJson);
                    mPackOper.SaveJson2File(resourcesJson, resourcesPath);
                }
            }
        }
        /// <summary>
        /// 生成个人用户资源Json并保存到目标路径下文件夹
        /// </summary>
        /// <param name="destPath"></param>
        /// <param name="lstSelectedUserRes"></param>
        public void ExportUserResesInfo(string destPath,List<UserResourceModel> lstSelectedUserRes)
        {
            // The list comes from the caller rather than from a lookup, and no book id is
            // involved. A null or empty selection writes no user-resources file, and nothing
            // reports whether one was written.
            if (lstSelectedUserRes != null && lstSelectedUserRes.Count > 0)
            {
                string userResourcesJson = mJsonOper.ListToJson<UserResourceModel>(lstSelectedUserRes);
                if (!String.IsNullOrEmpty(userResourcesJson))
                {
                    string userResourcesPath = System.IO.Path.Combine(destPath, mPackOper.UserResourcesJson);
                    mPackOper.SaveJson2File(userResourcesJson, userResourcesPath);
                }
            }
        }
    }
}
