using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// 离线课件数据 (LocalBrivenexService.DownLoad): the courseware's room and template data as the
    /// offline player reads them, and the resources it uses.
    /// </summary>
    public class OfflineCoursewareResponse
    {
        [JsonProperty("room")]
        public JToken Room { get; set; } = new JObject();

        [JsonProperty("template")]
        public JToken Template { get; set; } = new JObject();

        [JsonProperty("source")]
        public OfflineSourceResponse Source { get; set; } = new OfflineSourceResponse();
    }
}
