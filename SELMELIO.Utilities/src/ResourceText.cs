namespace SELMELIO.Utilities
{
    /// <summary>
    /// Fixed names used in paths.
    /// </summary>
    public static class ResourceText
    {
        /// <summary>
        /// The app's folder under the user's local application data.
        /// </summary>
        public const string JXPMADCONTACT_FOLDER = "JXPMADCONTACT";

        /// <summary>
        /// The folder for registry backups, inside JXPMADCONTACT_FOLDER.
        /// </summary>
        public const string SendboxerRegistryBaks_FOLDER = "SendboxerRegistryBaks";
    }
}
