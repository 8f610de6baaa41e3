/*
 * Adds display text, resource level, download count and a flag to UserResourceModel under
 * snake_case JSON keys; the initial values remain whenever the JSON omits a key.
 */
using SELMELIO.Models;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    public class LantevanResourceModel : UserResourceModel
    {
        [JsonProperty("display_info")]
        public string DisplayInfo { get; set; } = "";

        /// <summary>
        /// 资源层级
        /// </summary>
        [JsonProperty("ex_zycj")]
        public string ExZycj { get; set; } = "29";

        [JsonProperty("down_numb")]
        public string DownNumb { get; set; } = "0";

        private int _flag = 1;
        [JsonProperty("flag")]
        public int Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
    }
}
