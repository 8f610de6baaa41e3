namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 登录与注册页的事件
    /// </summary>
    public static class LogTrackExtension
    {
        public const string Page_Login = "Page_Login";
        public const string Page_Registe = "Page_Registe";
        public const string Login_Click = "Login_Click";
        public const string Forget_password = "Forget_password";
        /// <summary>
        /// Logout_Retreat and Logout_Skip are separate IDs. Each value equals its field name.
        /// </summary>
        public const string Logout_Retreat = "Logout_Retreat";
        public const string Logout_Skip = "Logout_Skip";
        public const string Registe_Continue = "Registe_Continue";
    }
}
