using Newtonsoft.Json;

namespace Rostrum.Entity
{
    /// <summary>
    /// One of the teacher's classes that a task can be sent to.
    /// </summary>
    public class ClassTaskInfo
    {
        [JsonProperty("classId")]
        public string ClassId { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        /// <summary>
        /// Ticked in the class picker.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }
    }
}
