/*
 * These are the JSON shapes for stored answers. AnswerDataJsonModel maps its version string, fdf
 * flag and answer list to the keys version, fdf_data and data. AnswerDataTempResult pairs one
 * topic answer with a delete flag and its image paths.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using SELMELIO.Models;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    public class AnswerDataTempResult
    {
        public TopicAnswerModel TopicAnswerData { get; set; }
        public bool IsDelete { get; set; }
        // 客观题答案图片本地路径
        public string LocalPath { get; set; }
        // 客观题答案图片云端路径
        public string CloudPath { get; set; }
    }

    public class AnswerDataJsonModel
    {
        [JsonProperty(PropertyName = "version")]
        public string TimeVersion { get; set; }
        [JsonProperty(PropertyName = "fdf_data")]
        public bool FdfData { get; set; }
        [JsonProperty(PropertyName = "data")]
        public List<TopicAnswerModel> LstAnswerData { get; set; }
    }
}
