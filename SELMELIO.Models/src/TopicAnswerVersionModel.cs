/*
 * Records a modify-time string per user and textbook, keeping UserId out of JSON, while TextbookId
 * and ModifyTime use the same tb_id and s_modify_time keys as TopicAnswerModel.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    [Table("textbook_answer_version")]
    public class TopicAnswerVersionModel
    {
        [NotNull]
        [Column("user_id")]
        [JsonIgnore]
        public string UserId { get; set; }

        [Column("tb_id")]
        [JsonProperty("tb_id")]
        public string TextbookId { get; set; }

        [Column("s_modify_time")]
        [JsonProperty("s_modify_time")]
        public string ModifyTime { get; set; }
    }
}
