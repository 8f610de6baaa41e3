using System;
using System.IO;

namespace SELMELIO.Configuration
{
    /// <summary>
    /// The embedded browser's settings. Each is read from the settings store that
    /// <see cref="ConfigManager.Init"/> set, under "Cef.&lt;name&gt;"; without a value there the
    /// browser's files sit beside the program.
    /// </summary>
    public class Cef
    {
        private static readonly Cef mInstance = new Cef();

        public static Cef Instance { get { return mInstance; } }

        public bool UseBlankBackground
        {
            get { return string.Equals(Get("UseBlankBackground", "false"), "true", StringComparison.OrdinalIgnoreCase); }
        }

        public string LocalesDirectory { get { return Get("LocalesDirectory", Path.Combine(BaseDirectory, "locales")); } }

        public string ResourcesDirectory { get { return Get("ResourcesDirectory", BaseDirectory); } }

        public string UserDataDirectory { get { return Get("UserDataDirectory", Path.Combine(BaseDirectory, "cache")); } }

        public string LogFilePath { get { return Get("LogFilePath", Path.Combine(BaseDirectory, "debug.log")); } }

        /// <summary>A CefLogSeverity name, read without regard to case.</summary>
        public string LogSeverityLevelInMain { get { return Get("LogSeverityLevelInMain", "Disable"); } }

        public string FlashDataDirectory { get { return Get("FlashDataDirectory", Path.Combine(BaseDirectory, "PepperFlash")); } }

        private static string BaseDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        internal static string Get(string name, string defaultValue)
        {
            var settings = ConfigManager.AppSettings;
            return settings == null ? defaultValue : settings.GetValueOrDefault("Cef." + name, defaultValue);
        }
    }
}
