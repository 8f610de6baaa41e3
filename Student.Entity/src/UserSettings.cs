namespace Student.Entity
{
    /// <summary>
    /// 返回的用户配置
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// Public fields rather than properties; serialisers that only read properties will skip
        /// them.
        /// </summary>
        public string UserID;
        public Settings Setting;
    }
    /// <summary>
    /// 个人本地配置
    /// </summary>
    public class Settings
    {
        public bool NeverShowAD;// true 为用户选择了  不再提示。
    }
}
