using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 资源列表 as resuser/shareRes.json and resuser/list.json answer: the resources, the base
    /// address their relative paths are joined to, and the page count.
    /// </summary>
    public class PlayerResourceModel
    {
        [JsonProperty("resList")]
        public List<OnlineResource> ResList { get; set; } = new List<OnlineResource>();

        [JsonProperty("u_path")]
        public string UPath { get; set; } = string.Empty;

        [JsonProperty("totalpage")]
        public int Totalpage { get; set; }
    }
}
