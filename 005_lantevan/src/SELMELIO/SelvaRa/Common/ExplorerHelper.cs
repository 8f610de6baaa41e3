using System;
using System.IO;
using SELMELIO.Logs;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// File and folder chores of the reader; failures are logged, never thrown.
    /// </summary>
    public static class ExplorerHelper
    {
        /// <summary>
        /// The local page that previews a resource online (relative to the program folder).
        /// </summary>
        public static string ResPreviewPath
        {
            get { return @"Template/Prepare/index.html"; }
        }

        /// <summary>
        /// Deletes the folder with all it holds.
        /// </summary>
        public static void DeleteDir(string dirPath)
        {
            try
            {
                if (Directory.Exists(dirPath))
                {
                    Directory.Delete(dirPath, true);
                }
            }
            catch (Exception exp)
            {
                LogHelper.Instance.Error("[ExplorerHelper.DeleteDir]:" + exp.Message);
            }
        }

        /// <summary>
        /// Deletes the file, read-only or not.
        /// </summary>
        public static void DeleteFile(string fileFullName)
        {
            try
            {
                FileInfo file = new FileInfo(fileFullName);
                if (file.Exists)
                {
                    file.Attributes = FileAttributes.Normal;
                    file.Delete();
                }
            }
            catch (Exception exp)
            {
                LogHelper.Instance.Error("[ExplorerHelper.DeleteFile]:" + exp.Message);
            }
        }

        /// <summary>
        /// Moves the file to destFile (which must not exist).
        /// </summary>
        public static void MoveFile(string srcFile, string destFile)
        {
            try
            {
                File.Move(srcFile, destFile);
            }
            catch (Exception exp)
            {
                LogHelper.Instance.Error("[ExplorerHelper.MoveFile]:" + exp.Message);
            }
        }
    }
}
