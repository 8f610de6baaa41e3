using SELMELIO.Attributes;

namespace SELMELIO.Models
{
    /// <summary>
    /// 切换服务器模型
    /// </summary>
    [Table("selectServer")]
    public class SelectServerModel
    {
        /// <summary>
        /// 服务器类型
        /// </summary>
        [Column("serverType")]
        [PrimaryKey]
        [NotNull]
        public string ServerType { get; set; }
        /// <summary>
        /// 是否使用云
        /// </summary>
        [Column("comment")]
        public string Comment { get; set; }
    }
}
