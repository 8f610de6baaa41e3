using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// The paged list of shared resources; TotalPage and TotalCount stay null when the answer
    /// leaves them out, and NextCursorMark is sent back to ask for the following page.
    /// </summary>
    public class SharedResListResultModel
    {
        /// <summary>
        /// 资源列表
        /// </summary>
        [JsonProperty("resList")]
        public SharedResDataModelList SharedResDataModelList { get; set; }

        /// <summary>
        /// 200002 读取到空数据(通常是查无数据导致,但是属于成功)
        /// 200 读取成功
        /// 300 参数错误
        /// 400 读取失败
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code { get; set; }

        /// <summary>
        /// 查询总页数
        /// </summary>
        [JsonProperty("totalpage")]
        public int? TotalPage { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        [JsonProperty("_APP_RESULT_COUNT")]
        public int? TotalCount { get; set; }

        /// <summary>
        /// 资源基础地址
        /// </summary>
        [JsonProperty("u_path")]
        public string BaseUrl { get; set; }

        /// <summary>
        /// 下一次请求需要传入的参数
        /// </summary>
        [JsonProperty("nextCursorMark")]
        public string NextCursorMark { get; set; }
    }
}
