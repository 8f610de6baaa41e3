namespace Rostrum.Entity
{
    /// <summary>
    /// A user's local settings, as UserSettingHelper keeps them.
    /// </summary>
    public class UserSettings
    {
        public UserSetting Setting { get; set; } = new UserSetting();
    }
}
