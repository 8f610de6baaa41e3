using System;
using System.Diagnostics;
using System.IO;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// NTFS directory junctions (a folder that points at another folder), made with the shell's
    /// mklink /J.
    /// </summary>
    public static class DiskJunctionHelper
    {
        /// <summary>
        /// Makes <paramref name="junctionPoint"/> point at <paramref name="targetDir"/>. A folder
        /// already standing there is replaced only when it is not a junction to the target and
        /// <paramref name="createIfInvalid"/> is set.
        /// </summary>
        public static void Create(string junctionPoint, string targetDir, bool createIfInvalid = false)
        {
            if (Directory.Exists(junctionPoint))
            {
                if (Exists(junctionPoint) || !createIfInvalid)
                {
                    return;
                }
                Directory.Delete(junctionPoint, true);
            }
            var parent = Path.GetDirectoryName(junctionPoint.TrimEnd('\\', '/'));
            if (!string.IsNullOrEmpty(parent))
            {
                Directory.CreateDirectory(parent);
            }
            var info = new ProcessStartInfo("cmd.exe", $"/c mklink /J \"{junctionPoint.TrimEnd('\\', '/')}\" \"{targetDir.TrimEnd('\\', '/')}\"")
            {
                CreateNoWindow = true,
                UseShellExecute = false
            };
            using (var process = Process.Start(info))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException("mklink /J failed for " + junctionPoint);
                }
            }
        }

        /// <summary>True when the path is a junction (a folder that is a reparse point).</summary>
        public static bool Exists(string path)
        {
            return Directory.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
        }
    }
}
