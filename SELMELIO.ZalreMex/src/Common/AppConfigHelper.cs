namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 产品信息
    /// </summary>
    public static class AppConfigHelper
    {
        /// <summary>
        /// Same value as ApplicationInfo.ProductName, so change both together.
        /// </summary>
        public const string ProductName = "悦思点读";
    }
}
