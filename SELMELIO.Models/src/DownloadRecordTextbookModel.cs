/*
 * Holds a textbook download reply: Newtonsoft maps the JSON key "s_state" to State and "data" to
 * the list of TransferTextbookModel records.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    public class DownloadRecordTextbookModel
    {
        private int state;//返回状态
        /// <summary>
        /// 返回状态
        /// </summary>
        [JsonProperty("s_state")]
        public int State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Stays null when the reply has no "data" key, so callers must check it before iterating.
        /// </summary>
        private List<TransferTextbookModel> lstBookData;//返回数据信息
        /// <summary>
        /// 返回数据信息
        /// </summary>
        [JsonProperty("data")]
        public List<TransferTextbookModel> LstBookData
        {
            get { return lstBookData; }
            set { lstBookData = value; }
        }
    }
}
