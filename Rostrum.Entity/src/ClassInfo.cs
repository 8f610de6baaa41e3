using Newtonsoft.Json;

namespace Rostrum.Entity
{
    /// <summary>
    /// A class a task is sent to.
    /// </summary>
    public class ClassInfo
    {
        [JsonProperty("classId")]
        public string ClassId { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }
    }
}
