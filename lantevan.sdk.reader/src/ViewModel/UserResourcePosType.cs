namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>Where a user resource stands with the personal cloud (its PosType).</summary>
    public static class UserResourcePosType
    {
        /// <summary>Made here, to be uploaded.</summary>
        public const int Upload = 1;

        /// <summary>On the server only, to be downloaded.</summary>
        public const int Download = 2;

        /// <summary>The same here and on the server.</summary>
        public const int Synced = 3;

        /// <summary>Set up by a feature's configuration: never uploaded or compared.</summary>
        public const int InFeatureConfig = 4;
    }
}
