using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// The review server's reply with the review state of the resources on the pages shown.
    /// </summary>
    public class TextbookAuditResult
    {
        public int _APP_RESULT_OPT_CODE { get; set; }

        [JsonProperty("msg")]
        public string Message { get; set; }

        [JsonProperty("res_list")]
        public List<AuditRes_List> ResList { get; set; }
    }
}
