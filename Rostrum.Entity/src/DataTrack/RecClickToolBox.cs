using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The toolbox was opened.
    /// </summary>
    public class RecClickToolBox : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            // Fixed track type key; JsonIgnore keeps it out of the JSON.
            get { return "ClickToolBox"; }
        }
    }
}
