using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// Teaching research was opened.
    /// </summary>
    public class RecEduResearch : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            // Fixed track type key; JsonIgnore keeps it out of the JSON.
            get { return "EduResearch"; }
        }
    }
}
