using Newtonsoft.Json;
using System.Security.Permissions;

namespace SELMELIO.Models
{
    /// <summary>
    /// 技能学习输入题笔锋模型
    /// </summary>
    public class InputTopicHandwritingModel
    {
        /// <summary>
        /// 题编号
        /// </summary>
        [JsonProperty("topic_id")]
        public string TopicId { get; set; }
        /// <summary>
        /// 题组编号
        /// </summary>
        [JsonProperty("topic_grp_id")]
        public string TopicGroupId { get; set; }
        /// <summary>
        /// 题类型 
        /// （0：输入题，1：单选题，2：判断题，3：图层单选题，4：图层多选题，5： 图层判断题，6：单图层单选题，7：单图层多选题，8：单图层判断题，9： 图标题，10：语音题）
        /// </summary>
        [JsonProperty("topic_type")]
        public int TopicType { get; set; }
        /// <summary>
        /// 手势书写的页面码
        /// </summary>
        [JsonProperty("page")]
        public int PageNum { get; set; }
        /// <summary>
        /// 手势书写所在的区域编号，矩形框图层
        /// </summary>
        [JsonProperty("tb_id")]
        public string Tbid { get; set; }
        /// <summary>
        /// 手势书写的Annot区域编号
        /// </summary>
        [JsonProperty("annot_area")]
        public int AnnotArea { get; set; }
        /// <summary>
        /// 手机摄影模式，文本LOGO的Annot名
        /// </summary>
        [JsonProperty("logo_annot_name")]
        public string LogoAnnotName { get; set; }
        /// <summary>
        /// 手机摄影模式，手写答案的Annot名
        /// </summary>
        [JsonProperty("answer_annot_name")]
        public string AnswerAnnotName { get; set; }
        /// <summary>
        /// 手机摄影模式，文本框的Field名
        /// </summary>
        [JsonProperty("textfield_name")]
        public string TextFieldName { get; set; }
        /// <summary>
        /// 完成后图片的Annot上边
        /// </summary>
        public float FinishImageAnnotTop { get; set; }
        /// <summary>
        /// 完成后图片的Annot下边
        /// </summary>
        public float FinishImageAnnotBottom { get; set; }
        /// <summary>
        /// 完成后图片的Annot右边
        /// </summary>
        public float FinishImageAnnotRight { get; set; }
        /// <summary>
        /// 完成后图片的Annot左边
        /// </summary>
        public float FinishImageAnnotLeft { get; set; }
        /// <summary>
        /// 完成后图片保存的路径
        /// </summary>
        public string AnswerImagePath { get; set; }
    }
}
