using Newtonsoft.Json;
using System.Collections.Generic;

namespace lantevan.Brivenex
{
    /// <summary>
    /// 课件分页
    /// </summary>
    public class PagedPhyscisResponse
    {
        /// <summary>
        /// 总记录数
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// 页面大小
        /// </summary>
        [JsonProperty("pageSize")]
        public int PageSize { get; set; }

        /// <summary>
        /// 当前页
        /// </summary>
        [JsonProperty("page")]
        public int CurrentPage { get; set; }

        /// <summary>
        /// 当前页数
        /// </summary>
        [JsonIgnore]
        public int CurrentPageNotZero => CurrentPage >= 1 ? CurrentPage : 1;

        /// <summary>
        /// 总页面数
        /// </summary>
        [JsonIgnore]
        public int PageCount { get { return Total != 0 ? (int)System.Math.Ceiling(((double)Total / PageSize)) : 1; } }

        /// <summary>
        /// 文件夹和课件
        /// </summary>
        [JsonProperty("data")]
        public List<PhysicsCoursewareResponse> Coursewares { get; set; } = new List<PhysicsCoursewareResponse>();
    }
}
