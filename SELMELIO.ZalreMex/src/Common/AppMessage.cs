namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 提示信息
    /// </summary>
    public static class AppMessage
    {
        public const string CloseBookByChangePage = "切换页面将关闭当前教材，确定继续吗？";
        public const string ExitTitle = "提示";
        /// <summary>
        /// Same text as webinfo.loginoutvalue, so keep both in step.
        /// </summary>
        public const string ExitLoginTip = "确定要退出登录吗？";
    }
}
