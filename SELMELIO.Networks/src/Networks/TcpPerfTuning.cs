/*
 * Backs up the Windows TCP/IP Parameters registry key and swaps in tuned values from an embedded
 * .reg resource, and can later restore the backup. The static constructor fixes all paths once,
 * under the local application data folder. TuneTcpSetting exports, writes and imports through Reg
 * Export and Reg Import commands. The backup file's presence is what IsTcpSettingBackedup reports,
 * and it also decides whether tuning runs again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using SELMELIO.Logs;
using SELMELIO.Utilities;

namespace SELMELIO.Networks
{
    public class TcpPerfTuning
    {
        static TcpPerfTuning()
        {
            RegistryBakFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ResourceText.JXPMADCONTACT_FOLDER, ResourceText.SendboxerRegistryBaks_FOLDER);
            TcpParaBakFile = Path.Combine(RegistryBakFolder, "tcpparabak.reg");
            TcpTuningFile = Path.Combine(RegistryBakFolder, "tcpparatuning.reg");
            TcpRegKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\services\Tcpip\Parameters";
        }


        private static readonly string RegistryBakFolder;
        private static string TcpParaBakFile;
        private static string TcpTuningFile;
        private static string TcpRegKey;

        public static void TuneTcpSetting(bool isDeleteOldBak = false)
        {
            string exportCmd = string.Format("Reg Export \"{0}\" \"{1}\"", TcpRegKey, TcpParaBakFile);
            string importCmd = string.Format("Reg Import \"{0}\"", TcpTuningFile);

            if (!Directory.Exists(RegistryBakFolder))
            {
                Directory.CreateDirectory(RegistryBakFolder);
            }

            // Deleting the backup first forces a fresh export, so the current values, whatever
            // they are, become the new restore point.
            if (isDeleteOldBak)
                File.Delete(TcpParaBakFile);

            // Tuning runs only when no backup exists, so a second call cannot overwrite the
            // original values with tuned ones; the export comes before the import so the backup
            // holds the values from before tuning.
            if (!File.Exists(TcpParaBakFile))
            {
                new Process().ExcuteCmd(exportCmd, false);
                File.WriteAllText(TcpTuningFile, GetResourceString("tcpparatuning.reg"), Encoding.Default);
                new Process().ExcuteCmd(importCmd);
            }
        }

        public static bool IsTcpSettingBackedup()
        {
            return File.Exists(TcpParaBakFile);
        }
        
        public static void RestoreTcpSetting(bool isDeleteOldBak = false)
        {
            // Expects the backup written by TuneTcpSetting to exist; IsTcpSettingBackedup tells
            // whether it does.
            string importCmd = string.Format("Reg Import \"{0}\"", TcpParaBakFile);
            new Process().ExcuteCmd(importCmd);

            if (isDeleteOldBak)
                File.Delete(TcpParaBakFile);
        }


        /// <summary>
        /// The resource name is prefixed with the assembly's default namespace, e.g. "x.reg" is
        /// looked up as "SELMELIO.Networks.x.reg".
        /// </summary>
        private static string GetResourceString(string resourceName)
        {
            using (Stream resFileStream = typeof(TcpPerfTuning).Assembly.GetManifestResourceStream("SELMELIO.Networks." + resourceName))
            using (StreamReader reader = new StreamReader(resFileStream, Encoding.Default))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
