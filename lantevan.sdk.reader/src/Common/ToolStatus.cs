namespace lantevan.sdk.reader.Common
{
    /// <summary>
    /// What AppUpdateHelper.CheckAppStatus answers for a tool.
    /// </summary>
    public static class ToolStatus
    {
        /// <summary>
        /// Installed and up to date (anything else means it needs an update).
        /// </summary>
        public const int IsActive = 0;
    }
}
