using Newtonsoft.Json;
using SELMELIO.Attributes;
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 下载与解压缩
    /// </summary>
    [Table("journal_state")]
    public class TransferJournalStateModel : BaseModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        [MaxLength(32)]
        [NotNull]
        [Column("user_id")]
        [JsonProperty("user_id")]
        public string UserID { get; set; }
        /// <summary>
        /// 课本Id
        /// </summary>
        [MaxLength(20)]
        [NotNull]
        [Column("journal_id")]
        [JsonProperty("journal_id")]
        public string JournalId { get; set; }
        /// <summary>
        /// 下载或解压缩状态
        /// </summary>
        [Column("trans_state")]
        [JsonProperty("trans_state")]
        public int TransState { get; set; }
        /// <summary>
        /// 主要分为下载和解压缩两种类型
        /// </summary>
        [Column("trans_type")]
        [JsonProperty("trans_type")]
        public int TransType { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        [JsonProperty("download_time")]
        [MaxLength(32)]
        [Column("download_time")]
        public string DownloadTime { get; set; }
        /// <summary>
        /// 进度
        /// </summary>
        [Default(0)]
        [Column("trans_progress")]
        [JsonProperty("trans_progress")]
        public int TransProgress { get; set; }

        /// <summary>
        /// 最后阅读时间
        /// </summary>
        [MaxLength(32)]
        [Column("opentextbook_time")]
        [JsonIgnore]
        public string OpenTextBookTime { get; set; }

        /// <summary>
        /// 0 下载书 1 下载书和资源文件
        /// </summary>
        [MaxLength(32)]
        [Default(1)]
        [Column("downloadRes")]
        [JsonProperty("downloadRes")]
        public int IsDownloadResource { get; set; }
    }
}
