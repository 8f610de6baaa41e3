using Newtonsoft.Json;

namespace DigiBook.Entity.DataTrack
{
    /// <summary>
    /// A blackboard page was exported as a picture.
    /// </summary>
    public class RecBlackBoardExport : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "BlackBoardExport"; }
        }
    }
}
