/*
 * Wraps the server response envelope: msg text, the integer s_state status, and the data array
 * deserialized into MyHomeModel entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.SelvaRa.ViewModel
{
    /// <summary>
    /// 返回格式
    /// </summary>
    public class MyHomeResultModel
    {
        [JsonProperty(PropertyName = "msg")]
        public string Msg { get; set; }

        [JsonProperty(PropertyName = "data")]
        public List<MyHomeModel> lstMyHomeData { get; set; }

        [JsonProperty(PropertyName = "s_state")]
        public int State { get; set; }
    }
}
