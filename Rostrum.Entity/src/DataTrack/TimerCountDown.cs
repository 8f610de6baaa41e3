using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The timer app's countdown was started.
    /// </summary>
    public class TimerCountDown : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "TimerCountDown"; }
        }
    }
}
