using System;

namespace SELMELIO.Networks
{
    /// <summary>
    /// Marked serializable so a packet can be passed whole through the runtime's serializers; the
    /// payload itself travels as text in JsonData.
    /// </summary>
    [Serializable]
    public class PipeMessagePacket
    {
        public string Command {get; set;}
        public string ModuleId { get; set; }
        public string JsonData {get; set;}
    }
}
