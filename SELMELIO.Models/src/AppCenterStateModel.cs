using SELMELIO.Attributes;
using SELMELIO.Enums;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// App下载/安装状态表（本地，不同步到服务器）
    /// </summary>
    [Table("appcenter_state")]
    public class AppCenterStateModel
    {
        /// <summary>
        /// App Id
        /// </summary>
        [Column("apply_id")]
        [JsonProperty(propertyName: "apply_id")]
        [MaxLength(32)]
        public string ApplyId { get; set; }

        /// <summary>
        /// 下载/安装的用户id
        /// </summary>
        [Column("userid")]
        [JsonProperty(propertyName: "userid")]
        public string UserId { get; set; }

        /// <summary>
        /// 0无状态，1安装，2下载，3下载完成
        /// </summary>
        [Column("state")]
        [Default(AppInstallStateType.None)]
        public string State { get; set; }

        /// <summary>
        /// 开始下载时间
        /// </summary>
        [Column("downloadtime")]
        public string DownloadTime { get; set; }
    }
}
