/*
 * JSON payload shapes for remote commands, bound to their wire keys with Newtonsoft JsonProperty.
 * JsonIgnore members derive WPF Point and Vector values from the parsed numbers and are left out
 * of serialization.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;

namespace lantevan.Brivenex.RemoteControl.Data;

public class RayPenData
{
    [JsonProperty("endPoint")]
    public RayPoint RayEndPoint { get; set; }
    [JsonProperty("interval")]
    public double Interval { get; set; }

    [JsonProperty("height")]
    public int Height { get; set; }

    [JsonProperty("width")]
    public int Width { get; set; }

    /// <summary>
    /// Starts as an empty list, so a missing points key leaves it empty rather than null.
    /// </summary>
    [JsonProperty("points")]
    public List<RayPoint> RayPoints { get; set; } = new List<RayPoint>();

    public class RayPoint
    {
        [JsonProperty("x")]
        public int X { get; set; }
        [JsonProperty("y")]
        public int Y { get; set; }

        /// <summary>
        /// Built anew from X and Y on each read.
        /// </summary>
        [JsonIgnore]
        public Vector Point => new Vector(X, Y);

        /// <summary>
        /// Not part of the JSON and not set anywhere in this type.
        /// </summary>
        [JsonIgnore]
        public Vector TransPoint { get; set; }

        public RayPoint(int x, int y) : this()
        {
            X = x; Y = y;
        }

        /// <summary>
        /// The parameterless constructor lets Newtonsoft create points during deserialization.
        /// </summary>
        public RayPoint()
        {

        }
    }
}

public class BrivenexPenPsItemItem
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("x")]
    public int X { get; set; }

    [JsonProperty("y")]
    public int Y { get; set; }
}

public class BrivenexPenLocusData
{
    /// <summary>
    /// Has no initializer, so Ps is null when the ps key is absent, unlike Locus, which starts as
    /// an empty object.
    /// </summary>
    [JsonProperty("ps")]
    public List<List<BrivenexPenPsItemItem>> Ps { get; set; }
}

public class BrivenexPenData
{
    [JsonProperty("type")]
    public string Action { get; set; }

    [JsonProperty("cmd")]
    public string Cmd { get; set; }

    [JsonProperty("value")]
    public BrivenexPenLocusData Locus { get; set; } = new BrivenexPenLocusData();
}

public class RomteBrivenexPageData
{
    [JsonProperty("page")]
    public string Page { get; set; }

    [JsonProperty("step")]
    public string Step { get; set; }

    [JsonProperty("info")]
    public string Info { get; set; }
}

public class RomteSpotLightData
{
    [JsonProperty("width")]
    public float Width { get; set; }

    [JsonProperty("height")]
    public float Height { get; set; }

    [JsonProperty("top")]
    public int Top { get; set; }

    [JsonProperty("left")]
    public int Left { get; set; }

    [JsonProperty("rectangle_width")]
    public int RectangleWidth { get; set; }

    [JsonProperty("rectangle_height")]
    public int RectangleHeight { get; set; }

    /// <summary>
    /// Left becomes X and Top becomes Y: left 10 and top 20 give Point(10, 20).
    /// </summary>
    [JsonIgnore]
    public Point TopLeftPoint => new Point(Left, Top);

    /// <summary>
    /// Uses the integer rectangle_width and rectangle_height, not the float width and height.
    /// </summary>
    [JsonIgnore]
    public Vector RectSize => new Vector(RectangleWidth, RectangleHeight);
}

public class RomteVideoData
{
    [JsonProperty("filename")]
    public string FileNameWithoutExt { get; set; }

    [JsonProperty("path")]
    public string FtpDir { get; set; }

    [JsonProperty("suffix")]
    public string Suffix { get; set; }

    /// <summary>
    /// A Suffix of mp4 gives .mp4; a null Suffix gives just a dot.
    /// </summary>
    [JsonIgnore]
    public string Ext => "." + Suffix;

    [JsonProperty("orientation")]
    public double Rotate { get; set; }

}
