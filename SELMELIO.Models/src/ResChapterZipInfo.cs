using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 章节资源信息类
    /// </summary>
    public class ResChapterZipInfo
    {
        /// <summary>
        /// 服务器返回的压缩包包含的章节文件结果
        /// </summary>
        [JsonProperty("fileSize")]
        public List<Dictionary<string, string>> LstResChapter;

    }
}
