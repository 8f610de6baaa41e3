/*
 * Holds one textbook entry of the tbList array in ShareGroupByTextbookJsonModel, plus a selection
 * flag kept on the client.
 */
using Newtonsoft.Json;
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Model
{
    public class ShareTbGroupModel : BaseModel
    {
        [JsonProperty("g_id")]
        public string Id { set; get; }
        [JsonProperty("name")]
        public string Name { set; get; }
        /// <summary>
        /// Kept as a string; in the tbList example, 0 means no and 1 means yes.
        /// </summary>
        [JsonProperty("t_to_g_id")]
        public string IsGroupChecked { set; get; }

        // 列表是否被选中
        // 去服务器请求的参数。仅保存在客户端，整个分组下所有项目是否被选中
        public bool IsChecked { get; set; }
    }
}
