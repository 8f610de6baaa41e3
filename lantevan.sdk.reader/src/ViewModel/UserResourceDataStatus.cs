namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>The state (s_state) a user resource's row carries.</summary>
    public static class UserResourceDataStatus
    {
        /// <summary>Changed here and to be sent to the server.</summary>
        public const int Added = 100;

        /// <summary>Deleted on the server.</summary>
        public const int Deleted = 70;
    }
}
