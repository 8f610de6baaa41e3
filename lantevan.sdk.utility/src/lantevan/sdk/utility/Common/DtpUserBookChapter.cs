/*
 * Keeps the user's book list in the user database through CopyDataBaseTool, and the user's chapter
 * positions in a JSON file at CommonPath.UserChapterFilePath. A chapter save reads the whole file,
 * replaces the entries for one selection type and writes the whole file back. A chapter read picks
 * the first entry of the requested type. File errors are swallowed: reads return null, and a
 * failed write leaves an empty file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Utilities;
using SELMELIO.Enums;

namespace lantevan.sdk.utility.Common
{
    public class DtpUserBookChapter
    {
        #region 字段

        private static object ObjLock = new object ();

        private static Lazy<DtpUserBookChapter> singleton = new Lazy<DtpUserBookChapter> ();

        private UpLoadHelper mUpload;

        private BookChapteResultModel BookchapterInfo;

        #endregion

        #region 属性

        public static DtpUserBookChapter Instance
        {
            get
            {
                if (singleton == null)
                {
                    lock (ObjLock)
                    {
                        if (singleton == null)
                            singleton = new Lazy<DtpUserBookChapter> ();
                    }
                }
                // Lazy creates the instance on first access, and its default mode runs that
                // creation only once across threads.
                return singleton.Value;
            }
        }

        #endregion

        public ObservableCollection<TextBookIdNameModel> GetBookList()
        {
            // Each call opens a new CopyDataBaseTool on the user database file.
            CopyDataBaseTool db = new CopyDataBaseTool (CommonPath.UserDatabaseFilePath);

            return db.GetBookData ();
        }

        /// <summary>
        /// 获取用户选择的章节信息
        /// </summary>
        /// <param name="chapterType">章节选择类型（0：学习内容选择 1：阅读器右侧快速搜索 2：阅读器顶部章节选择【默认】）</param>
        /// <returns></returns>
        public UserChapterInfoModel GetUserChapter(UserSelectChapterType chapterType)
        {
            string filePath = CommonPath.UserChapterFilePath;
            if (!System.IO.File.Exists (filePath))
                return null;

            try
            {
                var jsonStr = System.IO.File.ReadAllText (filePath);
                var chapterData = JsonHelper.DeserializeJsonToObject<BookChapteResultDataModel> (jsonStr);
                // A null result from deserialization, or a missing "data" or "chapterlist" key,
                // ends in the catch below, so the method returns null.
                var Chapter = chapterData.BookChapte.LstChapterInfo.FirstOrDefault (a => a.ChapterType == chapterType);

                return Chapter;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public void SaveBookListData(List<TextBookIdNameModel> listbook)
        {
            // Clearing first means the stored list ends up equal to listbook. If listbook is null,
            // the old list is still cleared and the method then throws.
            InnerResult res = new CopyDataBaseTool (CommonPath.UserDatabaseFilePath).ClearBookList ();
            foreach (var book in listbook)
            {
                InnerResult r = new CopyDataBaseTool (CommonPath.UserDatabaseFilePath).SetBookData (book);
            }
        }

        /// <summary>
        /// 保存位置信息
        /// </summary>
        /// <param name="chapterInfo"></param>
        public void SaveChapterInfo(UserChapterInfoModel chapterInfo)
        {
            try
            {
                if (chapterInfo == null)
                {
                    return;
                }

                BookChapteResultModel bookChapter = null;
                string filePath = CommonPath.UserChapterFilePath;
                // The existing file is loaded so that entries of other types and the book list are
                // written back unchanged.
                if (System.IO.File.Exists (filePath))
                {
                    var jsonStr = System.IO.File.ReadAllText (filePath);
                    var chapterData = JsonHelper.DeserializeJsonToObject<BookChapteResultDataModel> (jsonStr);
                    if (chapterData != null)
                        bookChapter = chapterData.BookChapte;
                }

                if (bookChapter == null)
                    bookChapter = new BookChapteResultModel ();
                if (bookChapter.LstChapterInfo == null)
                    bookChapter.LstChapterInfo = new List<UserChapterInfoModel> ();

                // Example: the file holds types 0 and 2, and a type-2 entry is saved. The old
                // type-2 entry is removed and the new one is appended, giving [0, new 2].
                bookChapter.LstChapterInfo.RemoveAll (a => a.ChapterType == chapterInfo.ChapterType);
                bookChapter.LstChapterInfo.Add (chapterInfo);

                // Despite its name, this call runs synchronously.
                SaveJsonDataAsync (bookChapter);
            }
            catch (Exception ex)
            {
                // Any read or parse failure abandons the save and leaves the file as it was.
                return;
            }
        }

        /// <summary>
        /// 保存章节信息到章节数据库
        /// </summary>
        /// <param name="bookChapter">章节数据</param>
        private void SaveJsonDataAsync(BookChapteResultModel bookChapter)
        {
            try
            {
                var dataModel = new BookChapteResultDataModel ();
                dataModel.State = 0;
                dataModel.BookChapte = bookChapter;
                var jsonStr = JsonHelper.SerializeObject (dataModel);

                System.IO.File.WriteAllText (CommonPath.UserChapterFilePath, jsonStr);
            }
            catch (Exception ex)
            {
                // After this, GetUserChapter returns null for every type.
                System.IO.File.WriteAllText (CommonPath.UserChapterFilePath, "");
            }
        }

        #region 重置用户章节数据

        public void ClearData()
        {
            // The file now holds null lists, so every read returns null until SaveChapterInfo
            // starts a new chapter list.
            SaveJsonDataAsync (new BookChapteResultModel ());
        }

        #endregion
    }
}
