/*
 * Wraps a textbook list response: Newtonsoft fills Result from the _APP_RESULT_OPT_CODE key and
 * Booklist from a key matching its property name.
 */
using System.Collections.Generic;

namespace SELMELIO.Models
{
    public class TextBookInfoResultModel
    {
        /// <summary>
        /// Null until assigned or deserialized, so a response without this key leaves it null.
        /// </summary>
        private List<TextBookInfoModel> mBooklist;
        /// <summary>
        /// 课本列表
        /// </summary>
        public List<TextBookInfoModel> Booklist
        {
            get
            {
                return this.mBooklist;
            }
            set
            {
                this.mBooklist = value;
            }
        }

        private string mResult;
        /// <summary>
        /// 返回码
        /// </summary>
        [Newtonsoft.Json.JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result
        {
            get
            {
                return this.mResult;
            }
            set
            {
                this.mResult = value;
            }
        }
    }
}
