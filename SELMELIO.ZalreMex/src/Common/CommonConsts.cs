namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 通用格式
    /// </summary>
    public static class CommonConsts
    {
        /// <summary>
        /// HH is the 24-hour clock. MM is month and mm is minute, so do not swap them.
        /// </summary>
        public const string DATE_TIME_FORMATE = "yyyy-MM-dd HH:mm:ss";
    }
}
