/*
 * Plain JSON model for an image: its cloud file name, which holds the URL for online images, and a
 * book id, both under camel-case keys.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace lantevan.sdk.models.LessonData.Card
{
    /// <summary>
    /// 图片数据模型
    /// </summary>
    public class ImageData
    {
        /// <summary>
        /// 云文件名称，在线图片为url
        /// </summary>
        [JsonProperty("cloudFileName")]
        public string CloudFileName { get; set; }
        [JsonProperty("bookId")]
        public string BookId { get; set; }
    }
}
