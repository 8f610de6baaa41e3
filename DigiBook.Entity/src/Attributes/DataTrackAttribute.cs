using System;

namespace DigiBook.Entity.Attributes
{
    /// <summary>
    /// Names a tracking record: ActionType is the action reported to the server, LocalType the
    /// record's local kind (the record's trackType returns the same text).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class DataTrackAttribute : Attribute
    {
        public string ActionType { get; set; }

        public string LocalType { get; set; }
    }
}
