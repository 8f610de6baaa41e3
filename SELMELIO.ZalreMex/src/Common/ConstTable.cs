namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 应用中心的应用状态（applycenterstate.state）
    /// </summary>
    public static class ConstTable
    {
        /// <summary>
        /// Kept as the string "1", so compare it as text, not as a number.
        /// </summary>
        public const string ApplyCenterState_Downloaded = "1";
    }
}
