using System.Diagnostics;

namespace SELMELIO.Utilities
{
    public static class ProcessExtensions
    {
        /// <summary>
        /// Runs a command line through cmd.exe without a window and waits until it ends; elevated
        /// (UAC prompt) unless runAsAdministrator is false.
        /// </summary>
        public static int ExcuteCmd(this Process process, string command, bool runAsAdministrator = true)
        {
            process.StartInfo = new ProcessStartInfo("cmd.exe", "/c " + command)
            {
                UseShellExecute = runAsAdministrator,
                Verb = runAsAdministrator ? "runas" : string.Empty,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };
            process.Start();
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
