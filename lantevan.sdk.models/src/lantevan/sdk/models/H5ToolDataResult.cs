/*
 * Maps the JSON keys type, thumbnail and base64 onto ToolType, Thumbnail and Data. The base64 text
 * is kept as a string and is not decoded here.
 */
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
    public class H5ToolDataResult
    {
        int  _tooltype;
        string _thumbnail;
        string _base64;

        [JsonProperty("type")]
        public int ToolType { get { return _tooltype; } set { _tooltype = value; } }

        [JsonProperty("thumbnail")]
        public string Thumbnail { get { return _thumbnail; } set { _thumbnail = value; } }

        [JsonProperty("base64")]
        public string Data { get { return _base64; } set { _base64 = value; } }
    }
}
