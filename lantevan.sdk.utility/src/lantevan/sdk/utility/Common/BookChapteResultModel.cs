/*
 * Holds the book list and the chapter-position entries that are serialized as "booklist" and
 * "chapterlist" inside the "data" object of the chapter file.
 */
using System.Collections.Generic;
using SELMELIO.Models;
using Newtonsoft.Json;

namespace lantevan.sdk.utility.Common
{
    public class BookChapteResultModel
    {
        #region 字段
        private List<TextBookIdNameModel> lstBook;
        /// <summary>
        /// Either list is null when its key is missing from the file or after ClearData runs.
        /// SaveChapterInfo creates an empty chapter list in that case, and GetUserChapter returns
        /// null.
        /// </summary>
        private List<UserChapterInfoModel> lstChapterInfo;
        #endregion

        /// <summary>
        /// 书列表
        /// </summary>
        [JsonProperty ("booklist")]
        public List<TextBookIdNameModel> LstBook
        {
            get { return lstBook; }
            set { lstBook = value; }
        }

        /// <summary>
        /// 章节信息列表
        /// </summary>
        [JsonProperty ("chapterlist")]
        public List<UserChapterInfoModel> LstChapterInfo
        {
            get { return lstChapterInfo; }
            set { lstChapterInfo = value; }
        }
    }
}
