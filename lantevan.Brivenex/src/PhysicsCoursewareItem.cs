/*
 * Models nested courseware metadata from JSON: properties hold a file extension, a class list, the
 * teacher's nickname and school, and an icon whose resourceData describes a stored file. Every
 * string defaults to empty, and every nested object or list defaults to a new instance. A chain
 * such as Icon.ResourceData.Url therefore reads an empty string instead of failing when the JSON
 * omits those parts, but an explicit null in the JSON still overwrites the default.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace lantevan.Brivenex
{
    public class PhysicsCoursewareUserInfoResponse
    {
        [JsonProperty("nickname")]
        public string Nickname { get; set; } = string.Empty;
        [JsonProperty("school")]
        public string School { get; set; } = string.Empty;
    }
    public class PhysicsCoursewareResourceDataResponse
    {
        /// <summary>
        /// Absent from the JSON, this stays false.
        /// </summary>
        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;
        [JsonProperty("name")]
        public string Name { get; set; } = string.Empty;
        [JsonProperty("url")]
        public string Url { get; set; } = string.Empty;
        [JsonProperty("owner")]
        public string Owner { get; set; } = string.Empty;

        [JsonProperty("fileName")]
        public string FileName { get; set; } = string.Empty;
        [JsonProperty("container")]
        public string Container { get; set; } = string.Empty;
        /// <summary>
        /// Dates stay as raw strings; nothing here parses them, so format checks fall to whoever
        /// reads them.
        /// </summary>
        [JsonProperty("createDate")]
        public string CreateDate { get; set; } = string.Empty;

        [JsonProperty("updateDate")]
        public string UpdateDate { get; set; } = string.Empty;
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;
    }
    /// <summary>
    /// The icon's own Url is the thumbnail address, separate from the Url inside ResourceData.
    /// </summary>
    public class PhysicsCoursewareIconResponse
    {
        /// <summary>
        /// 缩略图地址
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; } = string.Empty;
        [JsonProperty("resourceData")]
        public PhysicsCoursewareResourceDataResponse ResourceData { get; set; } = new PhysicsCoursewareResourceDataResponse();
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;
    }
    public class PhysicsCoursewarePropertiesResponse
    {
        [JsonProperty("extension")]
        public string Extension { get; set; } = string.Empty;

        /// <summary>
        /// Maps the JSON key "class", a C# keyword, onto Class; it defaults to an empty list.
        /// </summary>
        [JsonProperty("class")]
        public List<string> Class { get; set; } = new List<string>();

        /// <summary>
        /// 教师信息
        /// </summary>
        [JsonProperty("userInfo")]
        public PhysicsCoursewareUserInfoResponse UserInfo { get; set; } = new PhysicsCoursewareUserInfoResponse();
        [JsonProperty("icon")]
        public PhysicsCoursewareIconResponse Icon { get; set; } = new PhysicsCoursewareIconResponse();
    }
}
