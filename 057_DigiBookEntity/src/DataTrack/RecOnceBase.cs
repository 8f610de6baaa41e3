namespace DigiBook.Entity.DataTrack
{
    /// <summary>
    /// A tracking record that is reported once, when its action happens.
    /// </summary>
    public abstract class RecOnceBase
    {
        /// <summary>
        /// When the action happened.
        /// </summary>
        public virtual long ActionTime { get; set; }

        /// <summary>
        /// The record's local kind, the LocalType of its DataTrack attribute.
        /// </summary>
        public abstract string trackType { get; }
    }
}
