/*
 * Gives the chapter JSON file its top-level shape: the chapter data sits under the "data" key next
 * to an integer "s_state". DtpUserBookChapter reads and writes the file through this type.
 */
using SELMELIO.Models;
using Newtonsoft.Json;

namespace lantevan.sdk.utility.Common
{
    public class BookChapteResultDataModel
    {
        #region 字段
        private BookChapteResultModel bookChapte; 
        private int state;
        #endregion

        [JsonProperty ("data")]
        public BookChapteResultModel BookChapte
        {
            get { return bookChapte; }
            set { bookChapte = value; }
        }

        /// <summary>
        /// 补偿完成状态
        /// </summary>
        [JsonProperty ("s_state")]
        public int State
        {
            // DtpUserBookChapter writes 0 here on every save.
            get { return state; }
            set { state = value; }
        }
    }
}
