/*
 * Holds a set of filter strings plus paging numbers, serialized by Newtonsoft.Json under the keys
 * given in its attributes.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model {
    public class InteractiveUserResourcesDataModel {
        [JsonProperty("rkxd")]
        public string Rkxd { get; set; }

        [JsonProperty("zxxkc")]
        public string Zxxkc { get; set; }

        [JsonProperty("fascicule")]
        public string Fascicule { get; set; }

        [JsonProperty("dzwjlx")]
        public string Dzwjlx { get; set; }

        [JsonProperty("zylx")]
        public string Zylx { get; set; }

        [JsonProperty("ex_zynrlx")]
        public string Ex_zynrlx { get; set; }

        [JsonProperty("rangeType")]
        public string RangeType { get; set; }

        [JsonProperty("pageNo")]
        public int PageNumber { get; set; }

        [JsonProperty("pageSize")]
        public int PageSize { get; set; }

        /// <summary>
        /// Unlike the page number and size, this is held as a string, so it is written to JSON as
        /// text and a numeric value in incoming JSON is read in as text.
        /// </summary>
        [JsonProperty("pageTotal")]
        public string TotalPage { get; set; }

        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("userid")]
        public string UserId { get; set; }
    }
}
