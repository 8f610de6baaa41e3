/*
 * Describes one user's saved answer to a textbook topic, carrying both SELMELIO Table and Column
 * attributes and Newtonsoft JSON names. Every property except UserId has a JsonProperty name
 * identical to its Column name, so the same snake_case keys appear in both places. UserId is
 * marked JsonIgnore, so Newtonsoft leaves it out when writing JSON and does not fill it when
 * reading.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// UserId, TopicId and TopicGroupId are the only properties marked NotNull; the rest carry no
    /// such attribute.
    /// </summary>
    [Table("textbook_answer")]
    public class TopicAnswerModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        [NotNull]
        [Column("user_id")]
        [JsonIgnore]
        public string UserId { get; set; }

        /// <summary>
        /// 题目ID
        /// </summary>
        [Column("topic_id")]
        [NotNull]
        [JsonProperty("topic_id")]
        public string TopicId { get; set; }

        /// <summary>
        /// 题目组ID
        /// </summary>
        [NotNull]
        [Column("topic_grp_id")]
        [JsonProperty("topic_grp_id")]
        public string TopicGroupId { get; set; }

        /// <summary>
        /// 题目类型
        /// </summary>
        [Column("topic_type")]
        [JsonProperty("topic_type")]
        public int TopicType { get; set; }

        /// <summary>
        /// 题目所属页面
        /// </summary>
        [Column("page")]
        [JsonProperty("page")]
        public int PageNum { get; set; }

        [Column("tb_id")]
        [JsonProperty("tb_id")]
        public string Tbid { get; set; }

        [Column("annot_area")]
        [JsonProperty("annot_area")]
        public int AnnotArea { get; set; }

        [Column("annot_pos")]
        [JsonProperty("annot_pos")]
        public string AnnotPos { get; set; }

        [Column("annot_name")]
        [JsonProperty("annot_name")]
        public string AnnotName { get; set; }

        [Column("answer_text")]
        [JsonProperty("answer_text")]
        public string AnswerText { get; set; }

        [Column("s_modify_time")]
        [JsonProperty("s_modify_time")]
        public string ModifyTime { get; set; }

        /// <summary>
        /// This is the only property with a Default attribute. Its column and JSON key keep the
        /// capital A in blank_Answer_type, so lowercasing the name would change both strings.
        /// </summary>
        [Default(0)]
        [Column("blank_Answer_type")]
        [JsonProperty("blank_Answer_type")]
        public int FillInTheBlankAnswerType { get; set; }

        [Column("answer_type")]
        [JsonProperty("answer_type")]
        public string AnswerKindType { get; set; }

        [Column("lineIsRight")]
        [JsonProperty("lineIsRight")]
        public int LineIsRight { get; set; }
    }
}
