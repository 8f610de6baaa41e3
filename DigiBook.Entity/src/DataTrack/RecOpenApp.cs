using Newtonsoft.Json;

namespace DigiBook.Entity.DataTrack
{
    /// <summary>
    /// The client was started and the user signed in.
    /// </summary>
    public class RecOpenApp : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "OpenApp"; }
        }
    }
}
