using System.Configuration;

namespace miviTo.Properties
{
    /// <summary>
    /// The user's settings of the client: the size of the reader's note window, kept between runs.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("400")]
        public double NoteHeight
        {
            get { return (double)this["NoteHeight"]; }
            set { this["NoteHeight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("360")]
        public double NoteWidth
        {
            get { return (double)this["NoteWidth"]; }
            set { this["NoteWidth"] = value; }
        }
    }
}
