using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The partner classroom app's button was clicked.
    /// </summary>
    public class RecClikIseed : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "ClikIseed"; }
        }
    }
}
