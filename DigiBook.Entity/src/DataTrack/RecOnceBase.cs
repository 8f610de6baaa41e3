using Newtonsoft.Json;

namespace DigiBook.Entity.DataTrack
{
    /// <summary>
    /// A usage record of one action.
    /// </summary>
    public abstract class RecOnceBase
    {
        /// <summary>
        /// When the action was done, in milliseconds since 1970 (UTC).
        /// </summary>
        public virtual long ActionTime { get; set; }

        /// <summary>
        /// The kind of action, which names the record.
        /// </summary>
        [JsonIgnore]
        public abstract string trackType { get; }
    }
}
