/*
 * Defines the JSON shapes for sending a teaching task to classes. JsonProperty attributes map the
 * C# properties to camel-case keys, and SendRangeList and ChildTaskList are typed as object, so
 * whatever is assigned is serialized by its runtime type.
 */
using Newtonsoft.Json;
using Rostrum.Entity;
using System.Collections.Generic;

namespace DesktopTool
{
    public class TeachInfoModel
    {
        /// <summary>
        /// BookID and Page have no JsonProperty, so Newtonsoft writes them under their C# names.
        /// </summary>
        public string BookID { get; set; }
        public string Page { get; set; }
        /// <summary>
        /// 课程ID
        /// </summary>
        [JsonProperty("lessonId")]
        public string LessonId { get; set; }
        [JsonProperty("answerMethod")]
        public string AnswerMethod { get; set; }
        /// <summary>
        /// 子任务卡
        /// </summary>
        [JsonProperty("childTaskList")]
        public object ChildTaskList { get; set; }
        /// <summary>
        /// 班级列表
        /// </summary>
        [JsonProperty("sendRangeList")]
        public object SendRangeList { get; set; }
        /// <summary>
        /// 任务截止时间
        /// </summary>
        [JsonProperty("taskEndTime")]
        public string TaskEndTime { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        [JsonProperty("taskName")]
        public string TaskName { get; set; }
        /// <summary>
        /// 任务描述
        /// </summary>
        [JsonProperty("taskDescribe")]
        public string TaskDescribe { get; set; }
    }

    /// <summary>
    /// 发送任务时使用
    /// </summary>
    public class TeachTaskInfoModel
    {
        /// <summary>
        /// Payload of the second request in SelectClassViewModel's send flow; it is serialized as a
        /// whole with the keys listed here.
        /// </summary>
        [JsonProperty("cardIdList")]
        public List<string> CardIDs { get; set; }
        [JsonProperty("classSendList")]
        public List<ClassInfo> ClassSendList { get; set; }
        [JsonProperty("lessonId")]
        public string LessonId { get; set; }
        [JsonProperty("linkId")]
        public string LinkId { get; set; }
        [JsonProperty("linkName")]
        public string LinkName { get; set; }
        /// <summary>
        /// Serialized as "cover"; SelectClassViewModel sets it to true after the user answers Yes
        /// to a duplicate warning.
        /// </summary>
        [JsonProperty("cover")]
        public bool Cover { get; set; }
    }
}
