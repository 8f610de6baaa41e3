/*
 * Generic response envelope with a numeric code, a message and a typed data field; T fixes how
 * "data" is deserialized.
 */
using Newtonsoft.Json;

namespace Student.Entity
{
    public class RespBase<T>
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public T Data { get; set; }

    }

    /// <summary>
    /// With no JsonProperty attributes, the property names themselves, including the spelling
    /// "Networkype", become the JSON keys.
    /// </summary>
    public class ComputerParam
    {
        public string OSVer { get; set; }

        public string Networkype { get; set; }

        public string MAC { get; set; }

        public string DiskSize { get; set; }

        public string MemorySize { get; set; }

        public string PcModel { get; set; }

        public string PcBrand { get; set; }


        public string Resolution { get; set; }
    }


}
