using Newtonsoft.Json;

namespace DigiBook.Entity.DataTrack
{
    /// <summary>
    /// The interactive teaching tools were opened.
    /// </summary>
    public class RecTechTool : RecOnceBase
    {
        [JsonIgnore]
        public override string trackType
        {
            get { return "TechTool"; }
        }
    }
}
