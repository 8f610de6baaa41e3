/*
 * Describes one math tool as it appears in JSON. Every property is a plain auto-property that
 * Json.NET maps to a snake_case key, such as FilePath to "file_path" and Tbid to "tb_id". No logic
 * runs on read or write, and Type is an int with no range check.
 */
using Newtonsoft.Json;
using System;

namespace lantevan.sdk.models
{
    public class MathToolModel
    {
        [JsonProperty("id")]
        public string Id
        {
            get;set;
        }

        [JsonProperty("type")]
        public int Type
        {
            get; set;
        }

        [JsonProperty("title")]
        public string Title
        {
            get; set;
        }

        [JsonProperty("keywords")]
        public string Keywords
        {
            get; set;
        }

        [JsonProperty("resume")]
        public string Resume
        {
            get; set;
        }

        [JsonProperty("file_path")]
        public string FilePath
        {
            get; set;
        }

        [JsonProperty("thumb_url")]
        public string ThumbUrl
        {
            get; set;
        }

        [JsonProperty("tb_id")]
        public string Tbid
        {
            get; set;
        }

    }
}
