using System;
using System.Diagnostics;
using System.IO;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 客户端自动更新. The updater program of the products is not part of the code; this starts
    /// "Updater.exe" beside the program (or the given path) with the product id as its argument
    /// when that file exists, and otherwise does nothing.
    /// </summary>
    public static class ClientUpdateHelper
    {
        public const string DefaultUpdaterName = "Updater.exe";

        /// <summary>True when an updater was started.</summary>
        public static bool AutoUpdate(string productId, string updaterPath = null)
        {
            string path = updaterPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultUpdaterName);
            if (string.IsNullOrEmpty(productId) || !File.Exists(path))
            {
                return false;
            }
            try
            {
                Process.Start(new ProcessStartInfo(path, "\"" + productId + "\"") { UseShellExecute = false });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
