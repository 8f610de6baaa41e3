using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.Brivenex.RemoteControl.Data
{
    /// <summary>
    /// 照片对比 payloads from the phone: which picture (index, its place in the phone's list), and,
    /// as the command needs, its address, the zoom and pan on the phone's screen (width x height),
    /// the angle, the pictures to show, or an ink stroke in the picture's coordinates.
    /// </summary>
    public class RomteCompareData
    {
        [JsonProperty("index")]
        public int Index { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("scale")]
        public double Scale { get; set; } = 1;

        [JsonProperty("x")]
        public double X { get; set; }

        [JsonProperty("y")]
        public double Y { get; set; }

        [JsonProperty("width")]
        public int Width { get; set; }

        [JsonProperty("height")]
        public int Height { get; set; }

        [JsonProperty("angle")]
        public double Angle { get; set; }

        [JsonProperty("indexes")]
        public List<int> Indexes { get; set; } = new List<int>();

        [JsonProperty("points")]
        public List<RayPenData.RayPoint> Points { get; set; } = new List<RayPenData.RayPoint>();
    }
}
