using Newtonsoft.Json;

namespace DigiBook.Entity.DataTrack
{
    /// <summary>
    /// A focus screenshot was put on the blackboard.
    /// </summary>
    public class RecFoucInsertBlackboard : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "FoucInsertBlackboard"; }
        }
    }
}
