namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 事件ID
    /// </summary>
    public static class ActionId
    {
        /// <summary>
        /// The string value, not the field name, is the tracking event ID.
        /// </summary>
        public const string Click = "Click";
        public const string UserResourceCreate = "UserResourceCreate";
    }
}
