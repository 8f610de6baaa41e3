using SELMELIO.Configuration;

namespace SELMELIO.ResourceDownload
{
    /// <summary>
    /// 下载配置, read from the settings store that ConfigManager.Init set.
    /// </summary>
    public static class ConfigurationSources
    {
        public static readonly DownloadEnvironment Environment = new DownloadEnvironment();

        public class DownloadEnvironment
        {
            /// <summary>
            /// The address that shared download files (such as page_index.zip) are under, ending in '/'.
            /// </summary>
            public string downloadAddress
            {
                get { return ConfigManager.AppSettings == null ? string.Empty : ConfigManager.AppSettings.GetValueOrDefault("downloadAddress", string.Empty); }
            }

            /// <summary>
            /// A download's time limit in minutes (5 when unset).
            /// </summary>
            public int downloadtimeout
            {
                get
                {
                    int minutes;
                    var value = ConfigManager.AppSettings == null ? null : ConfigManager.AppSettings.GetValueOrDefault("downloadtimeout", null);
                    return int.TryParse(value, out minutes) ? minutes : 5;
                }
            }
        }
    }
}
