using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// 课件配置 (config/getCourseInfo.json): the lists of users who may publish to the official
    /// library and who may share with teachers.
    /// </summary>
    public class LantevanOfficalUserResponse
    {
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code { get; set; }

        [JsonProperty("list")]
        public List<ConfigList> ConfigList { get; set; } = new List<ConfigList>();

        /// <summary>
        /// The signed-in user is in the official users' list (config_key "officialUser").
        /// </summary>
        [JsonIgnore]
        public bool IsLantevanOfficalUser => Contains("officialUser");

        /// <summary>
        /// The signed-in user is in the sharing teachers' list (config_key "sharedUser").
        /// </summary>
        [JsonIgnore]
        public bool IsLantevanSharedUser => Contains("sharedUser");

        private bool Contains(string key)
        {
            var userId = CommonParamter.Instance.LoginUserId;
            return !string.IsNullOrEmpty(userId) && ConfigList != null
                && ConfigList.Where(p => p.ConfigKey == key).Any(p => p.Configs?.Data?.Contains(userId) == true);
        }
    }
}
