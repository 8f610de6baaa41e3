using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;

namespace Rostrum.Entity.DataTrack
{
    /// <summary>
    /// A science game link was opened: str1 and str2 name where from.
    /// </summary>
    public class RecScienceGame : RecOnceBase
    {
        public string str1 { get; set; }

        public string str2 { get; set; }

        [JsonIgnore]
        public override string trackType
        {
            get { return "ScienceGame"; }
        }
    }
}
