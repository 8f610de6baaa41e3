/*
 * Holds a topic's content with Newtonsoft JSON key mappings and inherits from BaseModel; unlike
 * TopicAnswerModel, it has no Table or Column attributes.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    public class TopicContentModel : BaseModel
    {
        // 题目ID
        [JsonProperty("id")]
        public string TopicId { get; set; }

        // 题目组ID
        [JsonProperty("grp_id")]
        public string TopicGroupId { get; set; }

        // 题目类型
        [JsonProperty("type")]
        public int TopicType { get; set; }

        /// <summary>
        /// The keys here are id, grp_id and type, where the answer model uses topic_id,
        /// topic_grp_id and topic_type, while page, tb_id and the annot_ keys match.
        /// </summary>
        [JsonProperty("page")]
        public int PageNum { get; set; }

        [JsonProperty("tb_id")]
        public string Tbid { get; set; }

        [JsonProperty("annot_area")]
        public int AnnotArea { get; set; }

        [JsonProperty("annot_pos")]
        public string AnnotPos { get; set; }

        [JsonProperty("annot_name")]
        public string AnnotName { get; set; }

        [JsonProperty("annot_relate_id")]
        public string AnnotRelateId { get; set; }

        [JsonProperty("annot_val")]
        public string AnnotValue { get; set; }

        [JsonProperty("annot_linegroup")]
        public string AnnotLineGroup { get; set; }

        [JsonProperty("answer_display_mode")]
        public int AnswerDisplayMode { get; set; }
    }
}
