/*
 * Holds the search filters and paging sent as the query of the shared-resource search. Each
 * property is a string because the query builder casts every value to string, and the defaults ask
 * for page 1 with 14 items.
 */
using SELMELIO.SelvaRa.Paramter;
using Newtonsoft.Json;

namespace lantevan.sdk.reader.Lesson.Services.Param
{
   public class ShareResParam
    {
        [JsonProperty("access_token")]
        public string Token { get { return CommonParamter.Instance.AccToken?.Token; } }

        [JsonProperty("dzwjlx")]
        public string Dzwjlx { get; set; }= string.Empty;

        [JsonProperty("ex_zynrlx")]
        public string Zynrlx { get; set; } = string.Empty;

        [JsonProperty("title")]
        public string Keywords { get; set; } = string.Empty;

        [JsonProperty("ori_tree_code")]
        public string OriTreeCode { get; set; } = string.Empty;

        [JsonProperty("rkxd")]
        public string Rkxd { get; set; } = string.Empty;

        [JsonProperty("pageno")]
        public string PageNo { get; set; } = "1";

        [JsonProperty("pagesize")]
        public string PageSize { get; set; } = "14";
    }
}
