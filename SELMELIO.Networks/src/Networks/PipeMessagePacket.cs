/*
 * Holds a command, module id and JSON payload for pipe messaging; Buffer encodes the payload as
 * UTF-8, empty when null.
 */
using System;
using System.Text;

namespace SELMELIO.Networks
{
    [Serializable]
    public class PipeMessagePacket
    {
        public string Command {get; set;}
        public string ModuleId { get; set; }
        public string JsonData {get; set;}

        /// <summary>
        /// The payload's bytes as UTF-8.
        /// </summary>
        public byte[] Buffer => Encoding.UTF8.GetBytes(JsonData ?? string.Empty);
    }
}
