using SELMELIO.Attributes;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 数字全息课本目录model
    /// </summary>
    [Table("textbook_catalog")]
    public class TextbookCatalogModel
    {
        /// <summary>
        /// 课本目录id
        /// </summary>
        [Column("id")]
        [PrimaryKey]
        [MaxLength(32)]
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 归属课本id
        /// </summary>
        [Column("tb_id")]
        [NotNull]
        [MaxLength(32)]
        [JsonProperty("tb_id")]
        public string TbId { get; set; }
       
        /// <summary>
        /// 碰撞锚点所在页码
        /// </summary>
        [Column("anchor_page")]
        [NotNull]
        [MaxLength(11)]
        [JsonProperty("anchor_page")]
        public string AnnotPage { get; set; }

        /// <summary>
        /// 碰撞锚点位置
        /// </summary>
        [Column("anchor_pos")]
        [NotNull]
        [MaxLength(100)]
        [JsonProperty("anchor_pos")]
        public string AnnotPosition { get; set; }

        /// <summary>
        /// 碰撞锚点跳转页码
        /// </summary>
        [Column("anchor_jump_page")]
        [NotNull]
        [MaxLength(11)]
        [JsonProperty("anchor_jump_page")]
        public string AnnotSkipPage { get; set; }

        /// <summary>
        /// 碰撞锚点类型(0全息，1全息+数字，2数字)
        /// </summary>
        [Column("anchor_type")]
        [Default(1)]
        [NotNull]
        [MaxLength(3)]
        [JsonProperty("anchor_type")]
        public string AnnotType { get; set; }                                     

        /// <summary>
        /// 备注
        /// </summary>
        [Column("remark")]
        [MaxLength(100)]
        [JsonProperty("remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 数据状态(insert、update、delete、None)
        /// </summary>
        [Column("s_state")]
        [NotNull]
        [MaxLength(9)]
        [JsonProperty("s_state")]
        public string State { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [Column("s_creator")]
        [NotNull]
        [MaxLength(64)]
        [JsonProperty("s_creator")]
        public string Creator { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        [Column("s_creator_name")]
        [NotNull]
        [MaxLength(100)]
        [JsonProperty("s_creator_name")]
        public string CreatorName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Column("s_create_time")]
        [NotNull]
        [JsonProperty("s_create_time")]
        public string CreateTime { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        [Column("s_modifier")]
        [NotNull]
        [MaxLength(64)]
        [JsonProperty("s_modifier")]
        public string Modifier { get; set; }

        /// <summary>
        /// 修改人姓名
        /// </summary>
        [Column("s_modifier_name")]
        [NotNull]
        [MaxLength(100)]
        [JsonProperty("s_modifier_name")]
        public string ModifierName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Column("s_modify_time")]
        [NotNull]
        [JsonProperty("s_modify_time")]
        public string ModifyTime { get; set; }
    }
}
