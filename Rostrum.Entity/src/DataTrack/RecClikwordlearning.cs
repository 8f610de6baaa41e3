using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// Word study was opened.
    /// </summary>
    public class RecClikwordlearning : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            // Fixed track type key; JsonIgnore keeps it out of the JSON.
            get { return "Clikwordlearning"; }
        }
    }
}
