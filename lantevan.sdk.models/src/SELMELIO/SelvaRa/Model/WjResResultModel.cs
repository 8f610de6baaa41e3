/*
 * Outer envelope of a reply: a code and a message wrapping a SharedResListResultModel, which
 * carries the resource list and the paging data.
 */
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    public class WjResResultModel
    {
        /// <summary>
        /// 200002 读取到空数据(通常是查无数据导致,但是属于成功)
        /// 200 读取成功
        /// 300 参数错误
        /// 400 读取失败
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("message")]
        public string Msg { get; set; }

        /// <summary>
        /// The nested result has its own _APP_RESULT_OPT_CODE, separate from this outer code.
        /// </summary>
        [JsonProperty("result")]
        public SharedResListResultModel Result { get; set; }
    }

}
