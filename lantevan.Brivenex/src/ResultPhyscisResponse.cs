/*
 * Wraps a reply that carries one courseware together with an error field.
 */
using Newtonsoft.Json;

namespace lantevan.Brivenex
{
    public class ResultPhyscisResponse
    {
        /// <summary>
        /// 错误
        /// </summary>
        [JsonProperty("error")]
        public object Error { get; set; }

        /// <summary>
        /// 课件
        /// </summary>
        [JsonProperty("data")]
        public PhysicsCoursewareResponse Courseware { get; set; }

        /// <summary>
        /// IsEmpty is true when an error is present, when the data is missing, or when the
        /// courseware's Id is null or empty.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty => (Error != null || Courseware == null || Courseware.IsEmpty);
    }

}
