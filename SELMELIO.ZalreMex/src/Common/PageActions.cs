namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 分享教材页的事件ID
    /// </summary>
    public static class PageActions
    {
        /// <summary>
        /// Each value equals its field name. Subscribe and UnSubscribe are separate IDs.
        /// </summary>
        public const string InnerReaderShareSearch = "InnerReaderShareSearch";
        public const string InnerReaderShareSchool = "InnerReaderShareSchool";
        public const string InnerReaderShareUser = "InnerReaderShareUser";
        public const string InnerReaderShareUnSubscribe = "InnerReaderShareUnSubscribe";
        public const string InnerReaderShareSubscribe = "InnerReaderShareSubscribe";
        /// <summary>
        /// Each of the four ...DownSortOrder entries is its own ID, one for each sort.
        /// </summary>
        public const string InnerReaderShareUnitDownSortOrder = "InnerReaderShareUnitDownSortOrder";
        public const string InnerReaderShareSubscribeDownSortOrder = "InnerReaderShareSubscribeDownSortOrder";
        public const string InnerReaderShareSubscribeTimeDownSortOrder = "InnerReaderShareSubscribeTimeDownSortOrder";
        public const string InnerReaderShareGradeDownSortOrder = "InnerReaderShareGradeDownSortOrder";
        public const string InnerReaderShareClose = "InnerReaderShareClose";
    }
}
