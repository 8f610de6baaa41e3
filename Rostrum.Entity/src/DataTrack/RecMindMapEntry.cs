using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The mind map was opened.
    /// </summary>
    public class RecMindMapEntry : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "MindMapEntry"; }
        }
    }
}
