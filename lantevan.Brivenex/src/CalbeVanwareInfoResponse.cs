/*
 * Carries a book and chapter pair read from or written to JSON, and derives a display label from
 * the two names.
 */
using Newtonsoft.Json;

namespace lantevan.Brivenex
{
    public class CalbeVanwareInfoResponse
    {
        /// <summary>
        /// 图书id
        /// </summary>
        [JsonProperty("BookId")]
        public string BookId { get; set; } = string.Empty;
        /// <summary>
        /// 章节id
        /// </summary>
        [JsonProperty("ChapterId")]
        public string ChapterId { get; set; } = string.Empty;
        /// <summary>
        /// 教材名称
        /// </summary>
        [JsonProperty("BookName")]
        public string BookName { get; set; } = string.Empty;
        /// <summary>
        /// 章节名称
        /// </summary>
        [JsonProperty("ChapterName")]
        public string ChapterName { get; set; } = string.Empty;

        /// <summary>
        /// Left out of JSON. With BookName "Math" and ChapterName "Unit 1" it yields " Math--Unit 1
        /// ". With an empty or null chapter it yields just " Math ", padded by one space on each
        /// side.
        /// </summary>
        [JsonIgnore]
        public string ToolTip => string.IsNullOrEmpty(ChapterName) ? $" {BookName} " : $" {BookName}--{ChapterName} ";
    }
}
