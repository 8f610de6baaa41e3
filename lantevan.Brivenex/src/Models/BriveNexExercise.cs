using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 课件中发送的习题 (startSendExercise): handed to the host through AnswerQuestionEvent.
    /// </summary>
    public class BriveNexExercise
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("options")]
        public Options Options { get; set; }
    }
}
