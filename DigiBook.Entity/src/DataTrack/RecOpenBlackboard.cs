using Newtonsoft.Json;

namespace DigiBook.Entity.DataTrack
{
    /// <summary>
    /// The blackboard was opened.
    /// </summary>
    public class RecOpenBlackboard : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "OpenBlackboard"; }
        }
    }
}
