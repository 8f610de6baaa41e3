using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The class was ended.
    /// </summary>
    public class RecClikOffClass : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            // Fixed track type key; JsonIgnore keeps it out of the JSON.
            get { return "ClikOffClass"; }
        }
    }
}
