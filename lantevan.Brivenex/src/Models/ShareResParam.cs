using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 资源查询参数 as the courseware page sends it (shareResParamJson) and LantevanService posts it
    /// to resuser/shareRes.json and resuser/list.json.
    /// </summary>
    public class ShareResParam
    {
        [JsonProperty("userid")]
        public string UserId { get; set; } = string.Empty;

        /// <summary>
        /// 资源库: 11 pep, 00 平台, 01 校内, 12 内嵌式
        /// </summary>
        [JsonProperty("sch_res_flag")]
        public string SchResFlag { get; set; } = string.Empty;

        [JsonProperty("tbId")]
        public string TbId { get; set; } = string.Empty;

        [JsonProperty("ori_tree_code")]
        public string OriTreeCode { get; set; } = string.Empty;

        [JsonProperty("title")]
        public string Title { get; set; } = string.Empty;

        [JsonProperty("pageno")]
        public string PageNo { get; set; } = "1";

        [JsonProperty("pagesize")]
        public string PageSize { get; set; } = "14";

        [JsonProperty("dzwjlx")]
        public string Dzwjlx { get; set; } = string.Empty;
    }
}
