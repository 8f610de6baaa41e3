/*
 * Describes a lesson-plan file reference read from JSON and resolves its local path against a
 * device root folder.
 */
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using Newtonsoft.Json;

namespace lantevan.Brivenex
{
    public class LessonPlan
    {
        [JsonProperty("resId")]
        public string ResId { get; set; }
        [JsonProperty("fileFormat")]
        public string FileFormat { get; set; }


        /// <summary>
        /// Emptiness depends only on FilePath; ResId and Title are not checked.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty => string.IsNullOrEmpty(FilePath);
        [JsonIgnore]
        public bool IsNotEmpty => !IsEmpty;
        /// <summary>
        /// 绝对路径
        /// </summary>
        [JsonIgnore]
        public string FileFullPath => SELMELIO.SelvaRa.Common.TransFileCommonHelper.GetResUrl(DeviceFlags.WeiJiaFilesRootPath, FilePath);

        /// <summary>
        /// Relative path that FileFullPath joins to DeviceFlags.WeiJiaFilesRootPath through
        /// GetResUrl. It defaults to empty, so IsEmpty is true when the JSON omits it.
        /// </summary>
        [JsonProperty("filePath")]
        public string FilePath { get; set; } = string.Empty;

        [JsonProperty("title")]
        public string Title { get; set; } = string.Empty;
    }
}
