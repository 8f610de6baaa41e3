namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 接口地址，相对于WebServerUrl
    /// </summary>
    public static class ConstValues
    {
        /// <summary>
        /// 微课与阅读系列: {0}为系列类别
        /// </summary>
        public const string GetWxBzSeries = "api/learn/series?type={0}";
    }
}
