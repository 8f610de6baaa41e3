using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace lantevan.sdk.models
{
    /// <summary>
    /// A resource as resource/resInfo.json sends it: its link type and pictures, and every other
    /// field kept as it came (so it can be copied onto a ResourcesModel by name).
    /// </summary>
    public class Res_Info
    {
        public int ex_linktype { get; set; }

        public List<Res_InfoImage> images_url { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> Fields { get; set; } = new Dictionary<string, JToken>();
    }

    /// <summary>A picture of a resource.</summary>
    public class Res_InfoImage
    {
        public string url { get; set; }
    }
}
