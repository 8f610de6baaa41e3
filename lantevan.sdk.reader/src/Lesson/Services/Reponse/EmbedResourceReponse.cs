/*
 * Models the JSON replies of the resource search and resource detail requests, mapping the
 * server's field names to properties.
 */
using System.Collections.Generic;
using SELMELIO.Models;
using Newtonsoft.Json;

namespace lantevan.sdk.reader.Lesson.Services.Reponse
{
    public class EmbedResourceReponse
    {
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int AppResulToptCode { get; set; }

        [JsonProperty("totalpage")]
        public int TotalPage { get; set; }

        /// <summary>
        /// Ignoring nulls keeps the empty default list when the reply has "resList": null, so
        /// callers can enumerate it without a null check.
        /// </summary>
        [JsonProperty("resList", NullValueHandling= NullValueHandling.Ignore)]
        public List<Prepare.Models.EmbedResItemModel> ResList { get; set; } = new List<Prepare.Models.EmbedResItemModel>();
    }

    public  class EmbedResourceInfoReponse
    {
        [JsonProperty("_APP_RESULT_OPT_INFO")]
        public string APPRESULTOPTINFO { get; set; }

        [JsonProperty("res_info")]
        public lantevan.sdk.models.Res_Info ResInfo2 { get; set; }

        /// <summary>
        /// Not read from JSON. LantevanService.EmbedResInfo fills it from ResInfo2.
        /// </summary>
        [JsonIgnore]
        public ResourcesModel ResInfo { get; set; }

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int APPRESULTOPTCODE { get; set; }
    }
}
