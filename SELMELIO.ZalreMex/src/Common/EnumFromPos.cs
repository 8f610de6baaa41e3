namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 事件位置
    /// </summary>
    public static class EnumFromPos
    {
        public const string ScreenTopNavBar = "ScreenTopNavBar";
        /// <summary>
        /// None is the literal string "None", not null or empty.
        /// </summary>
        public const string None = "None";
    }
}
