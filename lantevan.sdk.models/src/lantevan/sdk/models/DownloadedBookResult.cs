/*
 * Receives a reply from JSON that carries a list of downloaded books, a status code and a message.
 * IsSuccess reads only the status code, so BookList may still be null or empty when it is true.
 */
using System.Collections.Generic;
using SELMELIO.Models;
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
    /// <summary>
    /// 与srv2交互的实体
    /// 20130419 srv2接口返回的各个list结构不一样，这里只处理bookList
    /// </summary>
    public class DownloadedBookResult
    {


        private List<DownloadedBookModel> _data;
        /// <summary>
        /// Filled from the dataList key and left null if that key is absent.
        /// </summary>
        [JsonProperty("dataList")]
        public List<DownloadedBookModel> BookList
        {
            get { return _data; }
            set { _data = value; }
        }


        private string _code;
        [JsonProperty("statusCode")]
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }



        private string _msg;
        [JsonProperty("msg")]
        public string Msg
        {
            get { return _msg; }
            set { _msg = value; }
        }


        /// <summary>
        /// 只要有返回数据且是0，即为请求成功
        /// </summary>
        public bool IsSuccess
        {
            // Only the exact string "0" counts as success, so null, "" or "00" give false.
            get
            {
                return 
                    !string.IsNullOrEmpty(Code)
                    && Code == "0";
            }
        }
    }
}
