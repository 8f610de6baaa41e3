using Newtonsoft.Json;

namespace DigiBook.Entity.DataTrack
{
    /// <summary>
    /// A focus screenshot was started.
    /// </summary>
    public class RecFocusing : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "Focusing"; }
        }
    }
}
