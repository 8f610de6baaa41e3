/*
 * Maps one id and reskeyid entry. Reskeyid is typed object, so any JSON value under reskeyid is
 * kept without a fixed type.
 */
using SELMELIO.Utilities;
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.Model
{
    public class ReturnUserListResult
    {
        /// <summary>
        /// 资源Id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// resKeyId
        /// </summary>
        [JsonProperty("reskeyid")]
        public object Reskeyid { get; set; }
    }
}
