using System;

namespace SELMELIO.OsInfo
{
    public static class OsExtensions
    {
        /// <summary>
        /// Whether the system is Windows and older than the given version. Windows 10 reports
        /// itself as 6.2 to programs without a compatibility manifest, so 6.2 with a build number
        /// of 10240 or more counts as 10.0.
        /// </summary>
        public static bool IsLessThan(this OperatingSystem os, OsVersion version)
        {
            if (os.Platform != PlatformID.Win32NT)
            {
                return false;
            }
            var v = os.Version;
            int number = v.Major >= 10 || v.Build >= 10240 ? 100 : v.Major * 10 + v.Minor;
            return number < (int)version;
        }
    }
}
