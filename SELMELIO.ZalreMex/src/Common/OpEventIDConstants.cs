namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 创建资源
    /// </summary>
    public static class OpEventIDConstants
    {
        /// <summary>
        /// Attempt and NotShared are separate events. Each value equals its field name.
        /// </summary>
        public const string NewResourcesUploadAttempt = "NewResourcesUploadAttempt";
        public const string NewResourcesNotShared = "NewResourcesNotShared";
    }
}
