/*
 * Holds one file record exchanged as JSON through Newtonsoft.Json, where each property is bound to
 * the key in its attribute rather than to its C# name. A property can therefore be renamed without
 * changing the JSON, while editing an attribute string changes which key is read and written.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model {
    public class FilePcModel {
        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("tb_id")]
        public string TbId { get; set; }

        [JsonProperty("file_type")]
        public string FileType { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        /// <summary>
        /// Held as a long rather than an int, so values above about 2.1 billion still fit.
        /// </summary>
        [JsonProperty("size")]
        public long Size { get; set; }

        [JsonProperty("md5")]
        public string md5 { get; set; }

        /// <summary>
        /// The key is matched with exactly this spelling, so incoming JSON must use the same
        /// spelling for the value to be filled.
        /// </summary>
        [JsonProperty("encrpytion_type")]
        public string EncrpytionType { get; set; }

        [JsonProperty("packfile_time")]
        public string PackfileTime { get; set; }

        [JsonProperty("provider")]
        public string Provider { get; set; }

        /// <summary>
        /// The only integer among the s_ keys; the creator, modifier and time fields stay strings,
        /// so times are kept as the text that was sent rather than parsed.
        /// </summary>
        [JsonProperty("s_state")]
        public int State { get; set; }

        [JsonProperty("s_creator")]
        public string Creator { get; set; }

        [JsonProperty("s_creator_name")]
        public string CreatorName { get; set; }

        [JsonProperty("s_create_time")]
        public string CreateTime { get; set; }

        [JsonProperty("s_modifier")]
        public string Modifier { get; set; }

        [JsonProperty("s_modifier_name")]
        public string ModifierName { get; set; }

        [JsonProperty("s_modify_time")]
        public string ModifyTime { get; set; }

        [JsonProperty("preview")]
        public string Preview { get; set; }
    }

}
