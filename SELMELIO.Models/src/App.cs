namespace SELMELIO.Models
{
    /// <summary>
    /// Program values the models read: the device type and the audit state text.
    /// </summary>
    internal static class App
    {
        public static string DeviceType { get; set; }

        /// <summary>
        /// The state text of an audit record: its review result.
        /// </summary>
        public static string AuditState(string reviewResultName, int objectType)
        {
            return reviewResultName ?? string.Empty;
        }
    }
}
