using System.Collections.Generic;

namespace Rostrum.Entity
{
    /// <summary>
    /// The settings kept per user between runs.
    /// </summary>
    public class UserSetting
    {
        /// <summary>
        /// The web pages' local storage, saved for them by the client.
        /// </summary>
        public Dictionary<string, object> DicWebStorage { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Shows the "new" banner on the lesson preparation button until it is first used.
        /// </summary>
        public bool ShowNewBanner { get; set; } = true;

        /// <summary>
        /// Shows the "new" banner on the task centre button until it is first used.
        /// </summary>
        public bool ShowNewBanner_Task { get; set; } = true;
    }
}
