namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 主窗口的事件ID
    /// </summary>
    public static class ActionIdConst
    {
        /// <summary>
        /// The string value, not the field name, is the event ID, so editing a value yields a
        /// different event.
        /// </summary>
        public const string A62 = "A62";
        public const string Common = "Common";
        public const string DownLoadPoint = "DownLoadPoint";
        public const string A66 = "A66";
        public const string BtnPersonalClick = "BtnPersonalClick";
        public const string UserIconClick = "UserIconClick";
        public const string LoginBtnIconClick = "LoginBtnIconClick";
    }
}
