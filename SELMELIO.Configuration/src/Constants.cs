/*
 * Holds the default settings-file names and the default database password, all set in the static
 * constructor; SqliteConfiguration falls back to them when used before Load.
 */
namespace SELMELIO.Configuration
{
    internal class Constants
    {
        public static readonly object SqliteConfig_Name = null;
        public static readonly object SqliteConfig_Pwd = null;
        public static readonly object FileConfig_Name = null;

        static Constants()
        {
            SqliteConfig_Name = "Configuration.cfg";
            SqliteConfig_Pwd = "zuiNB+";
            FileConfig_Name = "Configuration.json";
        }
    }
}
