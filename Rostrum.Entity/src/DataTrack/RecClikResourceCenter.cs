using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The resource centre was opened.
    /// </summary>
    public class RecClikResourceCenter : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "ClikResourceCenter"; }
        }
    }
}
