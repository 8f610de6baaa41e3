using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using IxlaNia;
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.HotZone
{
    /// <summary>
    /// The model data a hot-zone or free-text annotation of an interactive book carries (slice,
    /// locator, extended type and the hex-coded switch definition).
    /// </summary>
    public class AnnotModelInfo
    {
        public string SliceID { get; set; }
        public string LocatorID { get; set; }
        public int AnnotType { get; set; }
        /// <summary>The switch definition as a hex string of UTF-8 XML.</summary>
        public string Switch { get; set; }
        public string ModelI { get; set; }
        public string ModuleID { get; set; }
    }

    /// <summary>Reads the model data of a page's annotations.</summary>
    public class PageAnnotsHandler
    {
        /// <summary>
        /// The model data of an annotation, read from its contents as JSON; null when the contents
        /// are empty or not such JSON.
        /// </summary>
        public AnnotModelInfo GetPDFModelByAnnot(PDFAnnot annot)
        {
            string contents = annot?.GetContents();
            if (string.IsNullOrWhiteSpace(contents))
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<AnnotModelInfo>(contents);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    /// <summary>One target of a switch: its kind (slice, locator, menu) and "model+slice" ids joined by '|'.</summary>
    public class SwitchObj
    {
        public string Switch2Type { get; set; }
        public string Switch2ID { get; set; }
    }

    /// <summary>Parses switch definitions.</summary>
    public class ModelOperator
    {
        /// <summary>
        /// Parses XML whose elements carry Switch2Type and Switch2ID attributes (at any depth).
        /// Item1 is false when the text is not XML.
        /// </summary>
        public Tuple<bool, SwitchObj[]> ParseXmlSwitchObjByStr(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return Tuple.Create(false, (SwitchObj[])null);
            }
            try
            {
                var doc = XDocument.Parse(xml);
                var list = new List<SwitchObj>();
                foreach (var el in doc.Descendants())
                {
                    var type = el.Attribute("Switch2Type");
                    var id = el.Attribute("Switch2ID");
                    if (type != null && id != null)
                    {
                        list.Add(new SwitchObj { Switch2Type = type.Value, Switch2ID = id.Value });
                    }
                }
                return Tuple.Create(true, list.ToArray());
            }
            catch (System.Xml.XmlException)
            {
                return Tuple.Create(false, (SwitchObj[])null);
            }
        }

        /// <summary>Hex text ("E4B8AD...", spaces and an 0x prefix allowed) decoded as UTF-8; empty for bad input.</summary>
        public static string HexStringConvertToString(string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                return string.Empty;
            }
            hex = hex.Replace(" ", string.Empty);
            if (hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                hex = hex.Substring(2);
            }
            if (hex.Length % 2 != 0)
            {
                return string.Empty;
            }
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out bytes[i]))
                {
                    return string.Empty;
                }
            }
            return Encoding.UTF8.GetString(bytes);
        }
    }

    /// <summary>A playbill entry of the broadcast ("air") server.</summary>
    public class ASPlaybillInfo
    {
        public string ChannelId { get; set; }
        public string SliceId { get; set; }
        public bool Model { get; set; }
    }

    /// <summary>
    /// Stand-in for the broadcast ("air") server link of the interactive book player: this
    /// client has no such server, so there is no channel for any model and switches change only
    /// the annotation appearance.
    /// </summary>
    public class ASServerHandler
    {
        public string GetPlayChannelFromModel(string modelId, string moduleId)
        {
            return null;
        }

        public ASPlaybillInfo GetASPlaybillInfoFromAirChannel(string channel, string sliceId)
        {
            return null;
        }

        public bool SendAddDelPlaybillInfoToAirServer(ASPlaybillInfo info, bool add)
        {
            return false;
        }
    }
}
