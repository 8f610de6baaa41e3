using System;
using System.IO;

namespace SELMELIO.LantevanLr.Common
{
    public static class UtilityHelper
    {
        /// <summary>
        /// The folder of the client's encrypted files (%LOCALAPPDATA%\SELMELIO\AesEnc); made on
        /// first use.
        /// </summary>
        public static string GetAesEncDir()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SELMELIO", "AesEnc");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
