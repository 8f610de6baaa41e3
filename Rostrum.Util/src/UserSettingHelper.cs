using System;
using System.IO;
using Newtonsoft.Json;
using Rostrum.Entity;

namespace Rostrum.Util
{
    /// <summary>
    /// Keeps each user's settings as JSON in UserSettings/&lt;uuid&gt;.json under Folder.
    /// </summary>
    public class UserSettingHelper
    {
        public static UserSettingHelper Instance { get; } = new UserSettingHelper();

        /// <summary>
        /// Where the settings files are; by default beside the program.
        /// </summary>
        public string Folder { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserSettings");

        /// <summary>
        /// The user's saved settings, or new ones when none are saved or the file can't be read.
        /// </summary>
        public UserSettings GetSetting(string uuid)
        {
            string file = FileOf(uuid);
            try
            {
                if (File.Exists(file))
                    return new UserSettings { Setting = JsonConvert.DeserializeObject<UserSetting>(File.ReadAllText(file)) ?? new UserSetting() };
            }
            catch (Exception)
            {
            }
            return new UserSettings();
        }

        /// <summary>
        /// Makes setting the signed-in user's current one and, with save, writes it to the user's
        /// file.
        /// </summary>
        public void MakeSetting(string uuid, UserSetting setting, bool save)
        {
            GlobalData.CurrentUserSettings.Setting = setting;
            if (!save)
                return;
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FileOf(uuid), JsonConvert.SerializeObject(setting));
        }

        private string FileOf(string uuid)
        {
            return Path.Combine(Folder, uuid + ".json");
        }
    }
}
