using System;
using System.IO;
using System.Reflection;
using SELMELIO.Logs;

namespace SELMELIO.ZaldeNix
{
    /// <summary>
    /// 工具类: the client's data folders (all under Data beside the program) and small file helpers.
    /// </summary>
    public static class UtilityHelper
    {
        /// <summary>
        /// 批注文件夹名称
        /// </summary>
        public const string AnnotsFolderName = "Annots";

        /// <summary>
        /// 数据根目录，默认为程序目录下的Data
        /// </summary>
        public static string DataDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

        /// <summary>
        /// Creates Data on first use, so every path built on it has an existing root.
        /// </summary>
        public static string GetDataDir()
        {
            return CreateDir(DataDirectory);
        }

        /// <summary>
        /// Data下的文件夹，可再按教材分: Data/{folder}/{textbookId}（不创建，调用方按需创建）
        /// </summary>
        public static string GetDataFolderPath(string folder, string textbookId = null)
        {
            // Only Data itself is created here. The sub-folder is left for the caller to create.
            string path = Path.Combine(GetDataDir(), folder);
            // A null or empty textbookId gives Data/{folder}. For example,
            // GetDataFolderPath("UserRes") gives Data/UserRes.
            if (!string.IsNullOrEmpty(textbookId))
            {
                path = Path.Combine(path, textbookId);
            }
            return path;
        }

        /// <summary>
        /// 加密文件目录: Data/XAesEnc
        /// </summary>
        public static string GetAesEncDir()
        {
            return CreateDir(GetDataFolderPath("XAesEnc"));
        }

        /// <summary>
        /// 教材的加密文件目录: Data/{type}/{textbookId}
        /// </summary>
        public static string GetAesEncPath(string type, string textbookId)
        {
            // Unlike GetAesEncDir, this does not create the folder, so callers must create it
            // before writing.
            return GetDataFolderPath(type, textbookId);
        }

        /// <summary>
        /// 用户批注目录: Data/Annots/{userId}/{textbookId}
        /// </summary>
        public static string GetAnnotFolderPath(string userId, string textbookId)
        {
            // Null ids become empty segments, which Path.Combine skips. A null userId gives
            // Data/Annots/{textbookId}, and both null give Data/Annots.
            return CreateDir(Path.Combine(GetDataFolderPath(AnnotsFolderName), userId ?? string.Empty, textbookId ?? string.Empty));
        }

        /// <summary>
        /// 用户资源目录: Data/UserRes/{userId}
        /// </summary>
        public static string GetResUserFolder(string userId)
        {
            // A null userId gives Data/UserRes itself rather than a per-user folder.
            return CreateDir(Path.Combine(GetDataFolderPath("UserRes"), userId ?? string.Empty));
        }

        /// <summary>
        /// 用户加密资源目录: Data/UserResAes/{userId}
        /// </summary>
        public static string GetResUserAesEncFolder(string userId)
        {
            return CreateDir(Path.Combine(GetDataFolderPath("UserResAes"), userId ?? string.Empty));
        }

        /// <summary>
        /// 应用工具目录: Data/ApplyTools/{applyId}
        /// </summary>
        public static string GetApplyToolPath(string applyId)
        {
            // Not created here, unlike GetToolImagePath.
            return GetDataFolderPath("ApplyTools", applyId);
        }

        /// <summary>
        /// 应用工具图标目录: Data/ApplyTools/Images
        /// </summary>
        public static string GetToolImagePath()
        {
            // Shares Data/ApplyTools with the per-application folders from GetApplyToolPath.
            return CreateDir(GetDataFolderPath("ApplyTools", "Images"));
        }

        /// <summary>
        /// Returns 0 for a null, empty or missing path, so 0 cannot tell an empty file from an
        /// absent one.
        /// </summary>
        public static long GetFileSize(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return 0;
            }
            return new FileInfo(filePath).Length;
        }

        /// <summary>
        /// 复制文件到目录，newName为空时保留原文件名；返回目标文件路径，失败时为空
        /// </summary>
        public static string CopyFile(string sourceFile, string destDir, string newName, bool overwrite)
        {
            try
            {
                // Creates the destination first so that File.Copy does not fail on a new
                // directory.
                CreateDir(destDir);
                string dest = Path.Combine(destDir, string.IsNullOrEmpty(newName) ? Path.GetFileName(sourceFile) : newName);
                // With overwrite false, an existing target throws and the method returns an empty
                // string.
                File.Copy(sourceFile, dest, overwrite);
                return dest;
            }
            catch (Exception ex)
            {
                // Every failure, including a missing source, ends here. Callers detect it by the
                // empty result.
                LogHelper.Instance.Error(ex);
                return string.Empty;
            }
        }

        public static void DelFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    // Clears read-only and other attributes first, because File.Delete fails on a
                    // read-only file.
                    File.SetAttributes(filePath, FileAttributes.Normal);
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller cannot tell whether the file is gone.
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 删除目录及其下所有文件
        /// </summary>
        public static void DelDirFiles(string dirPath)
        {
            try
            {
                if (Directory.Exists(dirPath))
                {
                    // Recursive, so all files and sub-folders are deleted with it.
                    Directory.Delete(dirPath, true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 把source的公共可写属性值复制到target
        /// </summary>
        public static void CopyTo<T>(T source, T target)
        {
            // If either argument is null, nothing is copied.
            if (source == null || target == null)
            {
                return;
            }
            // Uses typeof(T), not the runtime type, so properties declared only on a derived class
            // are not copied.
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Skips indexers and read-only or write-only properties, which a plain
                // GetValue/SetValue pair cannot handle.
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    // Reference-typed values are assigned as they are, so afterwards source and
                    // target share those objects.
                    property.SetValue(target, property.GetValue(source, null), null);
                }
            }
        }

        private static string CreateDir(string path)
        {
            if (!Directory.Exists(path))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(path);
            }
            return path;
        }
    }
}
