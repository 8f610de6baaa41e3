using Newtonsoft.Json;

namespace lantevan.sdk.models.LessonData
{
    /// <summary>
    /// 在课件界面弹出课件资源的批注
    /// </summary>
    public class CoursewareAnnotContentModel : SELMELIO.Models.AnnotContentModel
    {
        /// <summary>
        /// 资源开始时间
        /// [Added] v1.1.0.1 [On] 2015-6-17
        /// </summary>        
        public string StartTime { get; set; } 

        /// <summary>
        /// 资源结束时间
        /// [Added] v1.1.0.1 [On] 2015-6-17
        /// </summary>
        public string EndTime { get; set; } 

        /// <summary>
        /// 教材Id
        /// [Added] v1.1.0.1 [On] 2015-6-17
        /// </summary>
        public string TextBookId { get; set; } 

        /// <summary>
        /// 缩略图路径
        /// [Added] v1.1.0.1 [On] 2015-6-17
        /// </summary>
        public string ThunbImg { get; set; } 

        #region Json Ignore

        /// <summary>
        /// 封面ID
        /// </summary>
        [JsonIgnore]
        public string PageId { get; set; }

        #endregion
    }
}
