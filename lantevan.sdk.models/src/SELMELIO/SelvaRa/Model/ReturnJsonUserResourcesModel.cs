/*
 * Holds the string operation result code and is the base class of ReturnUserResourceModel.
 */
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    public class ReturnJsonUserResourcesModel
    {
        /// <summary>
        /// 操作结果码
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result { get; set; }
    }
}
