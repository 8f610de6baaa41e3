namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 收藏夹（VIP）资源的接口，相对于WebServerUrl
    /// </summary>
    public static class ConstC
    {
        /// <summary>
        /// Relative to WebServerUrl, with no leading slash.
        /// </summary>
        public const string VIP_DELETE_USER_DEVICES_URL = "api/User/UpdateUserDevices";
        public const string VIP_COLLECT_USER_DEVICES_URL = "api/User/CollectUserDevices";
    }
}
