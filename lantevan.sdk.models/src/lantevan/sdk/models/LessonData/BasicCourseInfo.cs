using Microsoft.Practices.Prism.ViewModel;

namespace lantevan.sdk.models.LessonData
{
    /// <summary>
    /// 课件和卡片的基本信息
    /// 增加评论数据的封装
    /// [Added] v1.1.0.2 @2015/6/19 15:11:42
    /// [Modified] v1.1.0.2 @2015/6/19 15:11:42 [For] 重构了模型的继承层次（除去工作平台端使用的 WpbCourseInfo）
    /// </summary>
    public abstract class BasicCourseInfo : NotificationObject
    {
        /// <summary>
        /// 课件或卡片Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Title { get; set; } 

        /// <summary>
        /// 修改时间
        /// [在课件中则是课件修改时间，否则为课件中最新修改的卡片时间]
        /// </summary>
        public string ModifyTime { get; set; }
        
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
    }
}
