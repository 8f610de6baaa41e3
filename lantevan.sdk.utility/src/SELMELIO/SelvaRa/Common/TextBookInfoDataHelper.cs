/*
 * Supplies the activated textbooks for a user and answers name and info lookups by book id.
 * GetActivatedBooks has two branches. When the global "SingleServerAppSetting" is "true", it
 * queries the device-books endpoint, returns the converted reply and posts the raw model to a
 * queue. The queue saves server books missing from the local database and sets the
 * "BaseTextbookChangeSupport" flag. Otherwise it maps every row from TextBookInfoDataService.
 * GetTextBookName and GetTextBookInfo search that list first and then fall back to
 * TextBookInfoDataAccess for the single id.
 */
using System;
using System.ComponentModel;
using System.Linq;
using SELMELIO.HttpProxy;
using SELMELIO.Models;
using SELMELIO.Utilities;
using lantevan.sdk.models;
using System.Threading.Tasks.Dataflow;
using lantevan.sdk.models.Textbooks;
using SELMELIO.Data;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// 教材信息数据访问辅助类
    /// </summary>
    public class TextBookInfoDataHelper
    {
        /// <summary>
        /// The JSON helper holds the server's reply; the cache queue stores the books of each
        /// successful reply one after another. The worker is not used.
        /// </summary>
        private BackgroundWorker mWorkerUpdate;
        /// <summary>
        /// Holds the raw reply text between the send and the deserialize steps in
        /// GetActivatedBooks, because DeserializeObject reads from M_ReturnResult rather than
        /// taking an argument.
        /// </summary>
        private JsonHelper mJsHelper;
        /// <summary>
        /// Post returns at once, so the save work runs on a thread-pool thread after
        /// GetActivatedBooks has already returned its result.
        /// </summary>
        private ActionBlock<ActivatedBookModel> mCacheBookInfoQueue;
        /// <summary>
        /// Lazy with no factory calls the public parameterless constructor on first access, and by
        /// default only one thread runs that construction.
        /// </summary>
        private static readonly Lazy<TextBookInfoDataHelper> singleton = new Lazy<TextBookInfoDataHelper>();
        public static TextBookInfoDataHelper Instance
        {
            get
            {
                return singleton.Value;
            }
        }

        public TextBookInfoDataHelper()
        {
            mJsHelper = new JsonHelper();
            mCacheBookInfoQueue = new ActionBlock<ActivatedBookModel>(book => InternalCacheTextBookInfo(book));
        }   

        /// <summary>
        /// 缓存教材信息到本地数据库
        /// </summary>
        /// <param name="bookInfo"></param>
        /// <param name="pageSize"></param>
        public void CacheTextBookInfo(ActivatedBookModel bookInfo, Int32 pageSize = 0)
        {
            // Runs the caching on the caller's thread instead of posting to mCacheBookInfoQueue,
            // so it can overlap with queued saves.
            InternalCacheTextBookInfo(bookInfo);
        }

        /// <summary>
        /// 缓存教材信息（内部会自动添加到缓存队列）
        /// </summary>
        /// <param name="bookInfo"></param>
        private void InternalCacheTextBookInfo(ActivatedBookModel bookInfo)
        {
            // A null model, a non-zero error_code or an empty BookInfo list leaves the database
            // and the flag untouched.
            if (bookInfo != null && bookInfo.error_code == 0 && bookInfo.BookInfo.Any())
            {
                var serverBooks = bookInfo.BookInfo;
                var queryBookIds = serverBooks.Select(o => o.TextBookId).ToList();
                var localDBBooks = new SELMELIO.Data.TextBookInfoDataAccess().GetModel(queryBookIds);
                // Duplicate local rows are collapsed using TextBookEqualityComparer, the same
                // equality the Except below uses.
                var distinctDBBooks = localDBBooks.Distinct(new TextBookEqualityComparer());
                if (distinctDBBooks.Any())
                {
                    // Except keeps the server books with no equal local row and also drops repeats
                    // among the server books. For example, server {A,B,C} with local {A} saves B
                    // and C and sets the flag true, while local {A,B,C} leaves nothing and sets it
                    // false.
                    var queryResult = serverBooks.Except(distinctDBBooks, new TextBookEqualityComparer());
                    if (queryResult.Any())
                    {
                        foreach (var localDBBook in queryResult)
                        {
                            // The Save result is not checked, so the flag is set true even when a
                            // save returns a failure value.
                            var isSuccess = new SELMELIO.Data.TextBookInfoDataAccess().Save(localDBBook);
                            Module.Context.GlobalData["BaseTextbookChangeSupport"] = true;
                        }
                    }
                    else
                    {
                        Module.Context.GlobalData["BaseTextbookChangeSupport"] = false;
                    }
                }
                else
                {
                    // With no matching local rows at all, every server book is saved and the flag
                    // is set to true.
                    foreach (var serverBook in serverBooks)
                    {
                        var isSuccess = new SELMELIO.Data.TextBookInfoDataAccess().Save(serverBook);
                    }
                    Module.Context.GlobalData["BaseTextbookChangeSupport"] = true;
                }
            }
        }

        /// <summary>
        /// 获取智能盒子上已激活的手册信息，如为空或存在异常，则从平台查询
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private ActivatedBookResult GetActivatedBooks(String userId)
        {
            ActivatedBookResult bookResult = null;
            var proxy = Module.Context.GlobalData["AccessManager"] as IAccessible;
            var webHost = proxy == null ? "" : proxy.Assembly;
            // The online branch runs only when the global holds exactly the string "true". Any
            // other value, a non-string or a missing value takes the local-service branch.
            var isOnline = Module.Context.GlobalData["SingleServerAppSetting"] as string == "true";

            if (isOnline)
            {
                var deviceURL = APIConfiguration.GetDeviceURL();
                // The user id is encrypted with DataEncryption before it is put into the query
                // string.
                var calHttpRequest = deviceURL + "/DeviceBooks/GetBooksByDevice?deviceId=" + DataEncryption.Encrypt(userId);

                try
                {
                    // A failed send is retried once. If the retry also throws, the exception
                    // leaves GetActivatedBooks and reaches GetTextBookName or GetTextBookInfo.
                    mJsHelper.M_ReturnResult = HttpProxyClient.HttpProxySend(calHttpRequest, "GET", string.Empty, access_token: FxLogin.Token);
                }
                catch (Exception)
                {
                    //失败重试
                    mJsHelper.M_ReturnResult = HttpProxyClient.HttpProxySend(calHttpRequest, "GET", string.Empty, access_token: FxLogin.Token);
                }
                // The reply of the send call is kept in mJsHelper.
                string pReturn = mJsHelper.M_ReturnResult;
                // Any reply whose text contains "error_code" anywhere is treated as a failure, and
                // the method then returns null.
                if (!pReturn.Contains("error_code"))
                {
                    var result = mJsHelper.DeserializeObject<ActivatedBookModel>();
                    if (result != null)
                    {
                        var bookInfo = result.ConvertToBookResult();
                        if (bookInfo != null)
                        {
                            // The cache gets the raw model, not the converted result. The local
                            // rows may therefore not be saved yet when the caller gets bookResult.
                            mCacheBookInfoQueue.Post(result);
                            bookResult = bookInfo;
                        }
                    }
                }
            }
            else
            {
                try
                {
                    // The offline branch reads every stored book, not only those of userId, and
                    // maps each row field by field. A null activation date becomes "" and any
                    // other is written as "yyyy-MM-dd HH:mm:ss".
                    bookResult = new ActivatedBookResult();
                    var bookResultList = new TextBookInfoDataService().GetEntitys();

                    var bookResultInfo = from resultInfo in bookResultList
                                         select new TextBookInfoResult()
                                         {
                                             IsInStore = resultInfo.IsInStore,
                                             IsNew = resultInfo.IsNew,
                                             IsActivated = resultInfo.IsActivated,
                                             BookCover = resultInfo.BookCover,
                                             TextBookId = resultInfo.TextBookId,
                                             BookName = resultInfo.BookName,
                                             BookType = resultInfo.BookType,
                                             Edition = resultInfo.Edition,
                                             Semester = resultInfo.Semester,
                                             Volume = resultInfo.Volume,
                                             VolumeName = resultInfo.VolumeName,
                                             Subject = resultInfo.Subject,
                                             SubjectName = resultInfo.SubjectName,
                                             GradeCode = resultInfo.GradeCode,
                                             GradeName = resultInfo.GradeName,
                                             Data_Version = resultInfo.Data_Version,
                                             ActivationDate = resultInfo.ActivationDate == null ? "" : ((DateTime)resultInfo.ActivationDate).ToString("yyyy-MM-dd HH:mm:ss"),
                                             ActivationEndDate = resultInfo.ActivationEndDate == null ? "" : ((DateTime)resultInfo.ActivationEndDate).ToString("yyyy-MM-dd HH:mm:ss"),
                                         };


                    bookResult.success = true;
                    bookResult.error_code = 0;
                    // ToList runs the deferred mapping here inside the try, so a read or mapping
                    // error is caught by the retry below rather than escaping later.
                    bookResult.BookInfo = bookResultInfo.ToList();
                }
                catch (Exception)
                {
                    //失败重试
                    try
                    {
                        // The retry repeats the same read and mapping once. A second failure makes
                        // the method return null.
                        bookResult = new ActivatedBookResult();
                        var bookResultList = new TextBookInfoDataService().GetEntitys();

                        var bookResultInfo = from resultInfo in bookResultList
                                             select new TextBookInfoResult()
                                             {
                                                 IsInStore = resultInfo.IsInStore,
                                                 IsNew = resultInfo.IsNew,
                                                 IsActivated = resultInfo.IsActivated,
                                                 BookCover = resultInfo.BookCover,
                                                 TextBookId = resultInfo.TextBookId,
                                                 BookName = resultInfo.BookName,
                                                 BookType = resultInfo.BookType,
                                                 Edition = resultInfo.Edition,
                                                 Semester = resultInfo.Semester,
                                                 Volume = resultInfo.Volume,
                                                 VolumeName = resultInfo.VolumeName,
                                                 Subject = resultInfo.Subject,
                                                 SubjectName = resultInfo.SubjectName,
                                                 GradeCode = resultInfo.GradeCode,
                                                 GradeName = resultInfo.GradeName,
                                                 Data_Version = resultInfo.Data_Version,
                                                 ActivationDate = resultInfo.ActivationDate == null ? "" : ((DateTime)resultInfo.ActivationDate).ToString("yyyy-MM-dd HH:mm:ss"),
                                                 ActivationEndDate = resultInfo.ActivationEndDate == null ? "" : ((DateTime)resultInfo.ActivationEndDate).ToString("yyyy-MM-dd HH:mm:ss"),
                                             };


                        bookResult.success = true;
                        bookResult.error_code = 0;
                        bookResult.BookInfo = bookResultInfo.ToList();
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }

            }

            return bookResult;
        }

        /// <summary>
        /// 得到教材的名称
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public string GetTextBookName(string bookId)
        {
            string name = null;

            // A null, empty or whitespace id returns null without any query.
            if (!string.IsNullOrWhiteSpace(bookId))
            {
                // The null-conditional access covers the null that GetActivatedBooks returns on a
                // rejected reply or a failed offline read.
                var serverBooks = GetActivatedBooks(FxLogin.User.Account)?.BookInfo;

                if (serverBooks?.Any() ?? false)
                {
                    var serverBookInfo = serverBooks.FirstOrDefault(tt=>tt.TextBookId==bookId);
                    if (serverBookInfo != null)
                    {
                        name = serverBookInfo.BookName;
                    }
                }

                // The local database is queried when the id is not in the activated list or its
                // name there is blank.
                if (string.IsNullOrWhiteSpace(name))
                {
                    var queryBookIds = new[] { bookId }.ToList();
                    var localDBBooks = new TextBookInfoDataAccess().GetModel(queryBookIds);
                    if (localDBBooks?.Any() ?? false)
                    {

                        var localDBBookInfo = localDBBooks.FirstOrDefault(tt => tt.TextBookId == bookId);
                        if (localDBBookInfo != null)
                        {
                            name = localDBBookInfo.BookName;
                        }
                    }
                }
            }

            return name;

        }
        /// <summary>
        /// 根据TextBookId获取TextBookInfoModel
        /// </summary>
        /// <param name="bookId">手册ID</param>
        /// <returns></returns>
        public TextBookInfoModel GetTextBookInfo(string bookId)
        {
            // Only null is rejected here; an empty or whitespace id still runs both lookups.
            if (bookId != null)
            {
                TextBookInfoModel bookResult = null;
                var serverBooks = GetActivatedBooks(FxLogin.User.Account);

                if (serverBooks != null && serverBooks.BookInfo.Any())
                {
                    var serverBookInfo = serverBooks.BookInfo.FirstOrDefault(tt => tt.TextBookId == bookId);
                    if (serverBookInfo != null)
                    {
                        // The as cast yields null when the list element is not a
                        // TextBookInfoModel, and that sends the lookup on to the local database.
                        bookResult = serverBookInfo as TextBookInfoModel;
                    }
                }

                if (bookResult == null)
                {
                    var queryBookIds = new string[] { bookId }.ToList();
                    var localDBBooks = new TextBookInfoDataAccess().GetModel(queryBookIds);
                    if (localDBBooks != null && localDBBooks.Any())
                    {
                        var localDBBookInfo = localDBBooks.FirstOrDefault(tt => tt.TextBookId == bookId);
                        if (localDBBookInfo != null)
                        {
                            // The same as cast applies here: a row that is not a TextBookInfoModel
                            // leaves the method returning null.
                            bookResult = localDBBookInfo as TextBookInfoModel;
                        }
                    }
                }

                return bookResult;
            }
            else
            {
                return null;
            }
        }
    }
}
