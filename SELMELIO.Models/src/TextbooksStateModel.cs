/*
 * Holds one user's transfer record for one textbook. Column attributes name its table fields and
 * Newtonsoft JsonProperty names give its JSON keys, so one object serves both.
 */
namespace SELMELIO.Models
{
    using System;
    using SELMELIO.Attributes;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// 用户课本下载状态表（jcp端使用）
    /// </summary>
    [Table("textbooks_state")]
    public class TextbooksStateModel : BaseModel
    {
        /// <summary>
        /// Leaves every property at its C# default, so IsDownloadResource starts at 0 in memory
        /// despite its Default(1) attribute.
        /// </summary>
        public TextbooksStateModel()
        {
        }

        /// <summary>
        /// 用户id
        /// </summary>
        [NotNull]
        [MaxLength(32)]
        [Column("user_id")]
        [JsonProperty("user_id")]
        public String UserID
        {
            get;set;
        }

        /// <summary>
        /// 课本Id
        /// </summary>
        [NotNull]
        [JsonProperty("textbook_id")]
        [Column("textbook_id")]
        [MaxLength(20)]
        public String TextBookId
        {
            get;set;
        }

        /// <summary>
        /// 传输状态 0:取消, 1:等待, 2:传输中, 3:暂停, 4:完成, 5:错误. 
        /// </summary>
        [Column("trans_state")]
        [JsonProperty("trans_state")]
        public int TransState
        {
            // A plain int, so values outside the documented 0 to 5 range are accepted unchecked.
            get;set;
        }
        /// <summary>
        /// 传输状态  1:下载, 2:上传.
        /// </summary>
        [Column("trans_type")]
        [JsonProperty("trans_type")]
        public int TransType
        {
            // A new object holds 0, which is neither documented type.
            get;set;
        }
        /// <summary>
        /// 下载时间
        /// </summary>
        [MaxLength(32)]
        [JsonProperty("download_time")]
        [Column("download_time")]
        public String DownloadTime
        {
            get;set;
        }
        /// <summary>
        /// 传输进度
        /// </summary>
        [Default(0)]
        [Column("trans_progress")]
        [JsonProperty("trans_progress")]
        public int TransProgress
        {
            get;set;
        }


        /// <summary>
        /// 开启电子课本时间
        /// </summary>
        [Column("opentextbook_time")]
        [MaxLength(32)]
        [JsonIgnore]
        public String OpenTextBookTime
        {
            // JsonIgnore leaves this out of Newtonsoft serialization and deserialization, unlike
            // the other properties.
            get; set;
        }

        /// <summary>
        /// 是否可以下载教辅资源 0为不可下载 1为可下载
        /// </summary>
        [JsonProperty("downloadRes")]
        [Default(1)]
        [MaxLength(32)]
        [Column("downloadRes")]
        public int IsDownloadResource
        {
            // Serialized under the JSON key downloadRes rather than its property name; 1 allows
            // download and 0 does not.
            get;set;
        }
    }

}
