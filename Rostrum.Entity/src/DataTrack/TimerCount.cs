using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The timer app's stopwatch was started.
    /// </summary>
    public class TimerCount : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "TimerCount"; }
        }
    }
}
