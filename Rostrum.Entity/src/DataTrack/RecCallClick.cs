using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The roll call was opened.
    /// </summary>
    public class RecCallClick : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "CallClick"; }
        }
    }
}
