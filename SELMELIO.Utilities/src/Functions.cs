using System.IO;

namespace SELMELIO.Utilities
{
    /// <summary>Small file-system functions.</summary>
    public static class Functions
    {
        /// <summary>Marks a folder or file hidden; nothing happens when it does not exist.</summary>
        public static void HideFolderOrFile(string path)
        {
            if (Directory.Exists(path))
            {
                var info = new DirectoryInfo(path);
                info.Attributes |= FileAttributes.Hidden;
            }
            else if (File.Exists(path))
            {
                File.SetAttributes(path, File.GetAttributes(path) | FileAttributes.Hidden);
            }
        }
    }
}
