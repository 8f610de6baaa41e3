namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 资源引用
    /// </summary>
    public static class DataAnalyticsID
    {
        /// <summary>
        /// The string values are the IDs. Renaming only the field leaves recorded data unchanged.
        /// </summary>
        public const string RES_REF = "RES_REF";
        public const string REF_FROM_RESLIB = "REF_FROM_RESLIB";
    }
}
