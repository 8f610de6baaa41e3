using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The lesson preparation centre was opened.
    /// </summary>
    public class RecClikClassPrepare : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "ClikClassPrepare"; }
        }
    }
}
