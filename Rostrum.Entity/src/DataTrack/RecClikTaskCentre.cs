using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The task centre was opened.
    /// </summary>
    public class RecClikTaskCentre : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "ClikTaskCentre"; }
        }
    }
}
