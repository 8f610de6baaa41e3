namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 订阅与分享的事件
    /// </summary>
    public static class AppUtility
    {
        public const string ACTIVITY_ID_SHARE = "SHARE";
        public const string ACTIVITY_ID_SHARE_CLOSE = "SHARE_CLOSE";
        public const string ACTIVITY_ID_SHARE_CANCEL_SUBSCRIBE = "SHARE_CANCEL_SUBSCRIBE";
        public const string ACTIVITY_ID_SUBSCRIBE_ORDER = "SUBSCRIBE_ORDER";
        public const string ACTIVITY_ID_SUBSCRIBE_SCORE_ORDER = "SUBSCRIBE_SCORE_ORDER";
        public const string ACTIVITY_FROM_SUBSCRIBE_ONLINE = "SUBSCRIBE_ONLINE";

        /// <summary>
        /// 事件ID加上产品前缀
        /// </summary>
        public static string ActivityIdTransform(string activityId)
        {
            // No null check is needed: a null id yields just the prefix. For example, SHARE
            // becomes ZalreMex_SHARE.
            return "ZalreMex_" + activityId;
        }
    }
}
