using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The timer app was started.
    /// </summary>
    public class RecTimer : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "Timer"; }
        }
    }
}
