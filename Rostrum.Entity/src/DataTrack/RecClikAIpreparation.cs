using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// The AI lesson assistant was opened.
    /// </summary>
    public class RecClikAIpreparation : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "ClikAIpreparation"; }
        }
    }
}
