/*
 * Maps a paged JSON response. The list fills a PresetResDataModelList, _APP_RESULT_OPT_CODE
 * becomes a string code, and a missing totalpage leaves TotalPage null.
 */
using SELMELIO.Base;
using Newtonsoft.Json;
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Model
{
    public class PresetResListResultModel
    {
        [JsonProperty("list")]
        public PresetResDataModelList PresetResDataModelList { get; set; }

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code { get; set; }

        [JsonProperty("totalpage")]
        public int? TotalPage { get; set; }
    }
}
