namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 阅读工具的弧形菜单名
    /// </summary>
    public static class EditConstants
    {
        /// <summary>
        /// The value differs from the field name and must match the arc menu's name.
        /// </summary>
        public const string BOOKTOOLARCHAT = "arcPushpin";
    }
}
