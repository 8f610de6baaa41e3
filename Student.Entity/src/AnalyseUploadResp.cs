/*
 * Describes a JSON payload that pairs one block of client device details with a list of book
 * entries. The "Agent" key is capitalised while every other key in the file is camelCase, so
 * changing the casing changes the wire format. With default Newtonsoft settings, unset string
 * fields are written as null rather than left out.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Student.Entity
{
    public class AnalyseUploadResp
    {
        /// <summary>
        /// A single object per payload, so every book in Data shares the same client details.
        /// </summary>
        [JsonProperty("Agent")]
        public Agent Agent { get; set; }

        [JsonProperty("data")]
        public List<AnalyseUploadDataItem> Data { get; set; }

    }

    /// <summary>
    /// Every field is a plain string, including app version and partner id, so no format or range
    /// is checked when the JSON is read or written.
    /// </summary>
    public class Agent
    {
        /// <summary>
        /// 终端类型
        /// </summary>
        [JsonProperty("clientType")]
        public string ClientType { get; set; }

        /// <summary>
        /// 客户端编号
        /// </summary>
        [JsonProperty("clientId")]
        public string ClientID { get; set; }

        /// <summary>
        /// 操作系统
        /// </summary>
        [JsonProperty("os")]
        public string Os { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        [JsonProperty("equipmentType")]
        public string EquipmentType { get; set; }

        /// <summary>
        /// 软件版本
        /// </summary>
        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }

        /// <summary>
        /// 网络类型
        /// </summary>
        [JsonProperty("networkType")]
        public string NetworkType { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        [JsonProperty("brand")]
        public string Brand { get; set; }

        /// <summary>
        /// 合作方编号
        /// </summary>
        [JsonProperty("partnerId")]
        public string PartnerId { get; set; }

        /// <summary>
        /// 平台
        /// </summary>
        [JsonProperty("platform")]
        public string Platform { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        [JsonProperty("productName")]
        public string ProductName { get; set; }
    }

    /// <summary>
    /// Carries only a book id, so one entry per book is sent in the "data" list.
    /// </summary>
    public class AnalyseUploadDataItem
    {
        [JsonProperty("bookId")]
        public string BookId { get; set; }

    }
    
}
