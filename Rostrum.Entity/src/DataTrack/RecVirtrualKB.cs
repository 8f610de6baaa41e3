using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The on-screen keyboard was opened.
    /// </summary>
    public class RecVirtrualKB : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "VirtrualKB"; }
        }
    }
}
