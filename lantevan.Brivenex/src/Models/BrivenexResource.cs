using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 资源页签配置: the pages read it from the lantevan_resource_tab cookie.
    /// </summary>
    public class BrivenexResource
    {
        [JsonProperty("tabList")]
        public List<BrivenexResourceTab> TabList { get; set; } = new List<BrivenexResourceTab>();
    }
}
