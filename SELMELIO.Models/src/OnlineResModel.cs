/*
 * Binds one online resource from JSON. OnlineResModel adds a file path, thumbnail and preview
 * URLs, and an image list to ResourcesModel. OnlineResResultModel wraps it with a result code and
 * a message.
 */
namespace SELMELIO.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class OnlineResModel : ResourcesModel
    {
        [JsonProperty("file_path_d")]
        public string FilePathD { get; set; }

        [JsonProperty("thumb_url")]
        public string ThumbUrl { get; set; }

        [JsonProperty("prev_url")]
        public string PrevUrl { get; set; }

        [JsonProperty("images_url_info")]
        public List<ImagesDataModel> LstImageData { get; set; }
    }

    public class ImagesDataModel
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// The attribute binds this property to the key title, so the lower-case property name has
        /// no effect on the mapping.
        /// </summary>
        [JsonProperty("title")]
        public string title { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class OnlineResResultModel
    {
        [JsonProperty("res_info")]
        public OnlineResModel ResInfo { get; set; }

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int ResultCode { get; set; }

        [JsonProperty("_APP_RESULT_OPT_INFO")]
        public string Msg { get; set; }
    }
}
