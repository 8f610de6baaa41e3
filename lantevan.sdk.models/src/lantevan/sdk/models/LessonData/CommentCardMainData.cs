using Newtonsoft.Json;

namespace lantevan.sdk.models.LessonData
{
    /// <summary>
    /// 评论卡片的主体数据
    /// [Added] v1.1.0.2 @2015/6/18 20:18:21
    /// </summary>
    public class CommentCardMainData : BasicCourseInfo
    {
        /// <summary>
        /// 评论卡片数据
        /// </summary>
        public Card.Editor Comment { get; set; } 

        /// <summary>
        /// 评论卡片的截图
        /// </summary>
        public string Thumbnail { get; set; }           
        
        #region Json Ignore

        /// <summary>
        /// 是否在离线状态下使用，是不会去网络下载资源的，如果不存在，则需要丢弃，这样不会导致卡片真实增加。
        /// </summary>
        [JsonIgnore]
        public bool Offline { get; set; }

        /// <summary>
        /// 评论卡片的目录位置
        /// </summary>
        [JsonIgnore]
        public string RootPath { get; set; } 

        #endregion
    }
}
