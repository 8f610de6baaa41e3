/*
 * Describes one group read from the g_id and name keys.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// IsEmpty has no JsonProperty, so Json.NET binds it only from a key matching its own name;
    /// otherwise it stays false.
    /// </summary>
    public class GroupInfoModel : BaseModel
    {
        /// <summary>
        /// 组ID
        /// </summary>
        [JsonProperty(PropertyName = "g_id")]
        public string GroupID { get; set; }

        /// <summary>
        /// 组名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string GroupName { get; set; }

        /// <summary>
        /// 空组
        /// </summary>
        public bool IsEmpty { get; set; }
    }
}
