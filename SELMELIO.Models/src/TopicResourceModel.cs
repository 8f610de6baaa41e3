using Newtonsoft.Json;
using SELMELIO_Attributes = SELMELIO.Attributes;

namespace SELMELIO.Models
{
    /// <summary>
    /// 知识点素材(视频、图文、标签等)实体
    /// </summary>
    [SELMELIO_Attributes.Table("p_textbook_element")]
    public class TopicResourceModel
    {
        /// <summary>
        /// 知识点唯一标识：来自创建的图片、视频的唯一标识
        /// </summary>
        [SELMELIO_Attributes.NotNull]
        [SELMELIO_Attributes.Unique]
        [SELMELIO_Attributes.PrimaryKey]
        [SELMELIO_Attributes.Column("id")]
        [JsonProperty("id")]
        public string TopicId { get; set; }

        /// <summary>
        /// 知识点分组标识
        /// </summary>
        [JsonProperty("grp_id")]
        [SELMELIO_Attributes.NotNull]
        [SELMELIO_Attributes.Column("grp_id")]
        public string TopicGroupId { get; set; }

        /// <summary>
        /// 知识点类型
        /// </summary>
        [SELMELIO_Attributes.Column("type")]
        [JsonProperty("type")]
        public int TopicType { get; set; }

        /// <summary>
        /// 教材录入软件唯一标识：(默认为0)
        /// </summary>
        [SELMELIO_Attributes.Column("tb_id")]
        [JsonProperty("tb_id")]
        public string TextbookId { get; set; }

        /// <summary>
        /// 教材章节唯一标识(这个可以不传)
        /// </summary>
        [JsonProperty("chapter_id")]
        [SELMELIO_Attributes.Column("chapter_id")]
        public string ChapterId { get; set; }

        /// <summary>
        /// 页码：页码信息(允许为空)
        /// </summary>
        [SELMELIO_Attributes.Column("page")]
        [JsonProperty("page")]
        public int PageNum { get; set; }

        /// <summary>
        /// 元素的位置：区域(100:标题区域# 200：大题区域# 300：小题区域# 400：知识点位置（知识卡
        /// </summary>
        [JsonProperty("annot_area")]
        [SELMELIO_Attributes.Column("annot_area")]
        public int AnnotArea { get; set; }

        //, 小题区域不允许为空)
        //100:(p2)小节:p1章+p2节#
        //200:(p3) 考点+p3
        //300:(p3)  知识点分布知识
        //400:(p3.p4,p5)  重点知识(pager:单元目录 下划线11位数  一级索引
        /// <summary>
        /// 元素的位置数量：允许为空
        /// </summary>
        [SELMELIO_Attributes.Column("annot_pos")]
        [JsonProperty("annot_pos")]
        public string AnnotPos { get; set; }
        //,  小题区域不允许为空)
        //标题区域:2   (p2.p3节+1.2章 + 1)
        //大题区域:4   (p3)考点+1
        //小题区域:4   (p3) 知识分布知识重点知识 +1

        /// <summary>
        /// 主题标题：允许为空
        /// </summary>
        [JsonProperty("annot_name")]
        [SELMELIO_Attributes.Column("annot_name")]
        public string AnnotName { get; set; }

        /// <summary>
        /// 关联扩展的 ID：允许为空
        /// </summary>
        [JsonProperty("annot_relate_id")]
        [SELMELIO_Attributes.Column("annot_relate_id")]
        public string AnnotRelateId { get; set; }

        /// <summary>
        /// 兼容 EXT 值：允许为空
        /// </summary>
        [JsonProperty("annot_val")]
        [SELMELIO_Attributes.Column("annot_val")]
        public string AnnotValue { get; set; }

        /// <summary>
        /// 考点[{'id': 'EC0333DEF6DD43D4A0F22230D011D9DD', 'exam_name': '圆锥体积计算', 'level': 4}]
        /// </summary>
        [SELMELIO_Attributes.Column("annot_linegroup")]
        [JsonProperty("annot_linegroup")]
        public string AnnotLineGroup { get; set; }

        /// <summary>
        /// 答题卡参考答案(类型：0文本 or 1 图片)
        /// </summary>
        [SELMELIO_Attributes.Column("answer_txt")]
        [JsonProperty("answer_txt")]
        public string AnswerText { get; set; }

        /// <summary>
        /// 答题卡参考答案(多答案,逗号分开,图片必须正方形)
        /// </summary>
        [SELMELIO_Attributes.Column("answer_img")]
        [JsonProperty("answer_img")]
        public string AnswerImg { get; set; }

        /// <summary>
        /// 答案展示方式
        /// </summary>
        [JsonProperty("answer_display_mode")]
        [SELMELIO_Attributes.Column("answer_display_mode")]
        public int AnswerDisplayMode { get; set; }

        /// <summary>
        /// 题目预览图
        /// </summary>
        [SELMELIO_Attributes.Column("icon_path")]
        [JsonProperty("icon_path")]
        public string IconPath { get; set; }

        /// <summary>
        /// 额外参数1
        /// </summary>
        [SELMELIO_Attributes.Column("ex1")]
        [JsonProperty("ex1")]
        public string Ex1 { get; set; }

        /// <summary>
        /// 额外参数2(json样式)
        /// </summary>
        [JsonProperty("ex2")]
        [SELMELIO_Attributes.Column("ex2")]
        public string Ex2 { get; set; }

        /// <summary>
        /// 额外参数3(json样式)
        /// </summary>
        [SELMELIO_Attributes.Column("ex3")]
        [JsonProperty("ex3")]
        public string Ex3 { get; set; }
        /// <summary>
        /// 额外参数4(json样式)
        /// </summary>
        [SELMELIO_Attributes.Column("ex4")]
        [JsonProperty("ex4")]
        public string Ex4 { get; set; }
        /// <summary>
        /// 额外参数5(json样式)
        /// </summary>
        [SELMELIO_Attributes.Column("ex5")]
        [JsonProperty("ex5")]
        public string Ex5 { get; set; }

        /// <summary>
        /// 状态：0未启用 1已启用 2已删除
        /// </summary>
        [SELMELIO_Attributes.Column("s_state")]
        [JsonProperty("s_state")]
        public int State { get; set; }

        /// <summary>
        /// 创建人 ID
        /// </summary>
        [SELMELIO_Attributes.Column("s_creator")]
        [JsonProperty("s_creator")]
        public string CreatorId { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        [SELMELIO_Attributes.Column("s_creator_name")]
        [JsonProperty("s_creator_name")]
        public string CreatorName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [SELMELIO_Attributes.Column("s_create_time")]
        [JsonProperty("s_create_time")]
        public string CreateTime { get; set; }

        /// <summary>
        /// 修改人 ID
        /// </summary>
        [JsonProperty("s_modifier")]
        [SELMELIO_Attributes.Column("s_modifier")]
        public string ModifierId { get; set; }

        /// <summary>
        /// 修改人姓名
        /// </summary>
        [JsonProperty("s_modifier_name")]
        [SELMELIO_Attributes.Column("s_modifier_name")]
        public string ModifierName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [SELMELIO_Attributes.Column("s_modify_time")]
        [JsonProperty("s_modify_time")]
        public string ModifyTime { get; set; }

        /// <summary>
        /// 填空题标识(填空题不为0 其他题此值为0)，A,B,C,D
        /// </summary>
        [JsonProperty("answer_type")]
        [SELMELIO_Attributes.Column("answer_type")]
        public string AnswerKindType { get; set; }
    }
}
