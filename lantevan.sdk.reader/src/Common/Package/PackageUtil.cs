/*
 * Extension helpers for an export directory and a resource list. SaveTableData and GetTableData
 * write and read an object as JSON in a file named from its element type's Table attribute, so a
 * List<T> and a single T of the same type share one file. The Add helpers append ResFileInfo
 * entries: files must already exist, and folders are created when missing.
 */
using Newtonsoft.Json;
using lantevan.sdk.reader.Common.Package;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELMELIO.Attributes;

namespace lantevan.sdk.reader.Common.Package
{
    public static class PackageUtil
    {
        /// <summary>
        /// Does nothing for null. Otherwise it serializes the whole object, list or not, and
        /// replaces any existing file of that name.
        /// </summary>
        public static void SaveTableData(this DirectoryInfo exportDir, Object obj)
        {
            if (obj == null) { return; }

            Type type;
            Type objType = obj.GetType();

            //如果是list 需要是特殊处理
            if (objType.IsGenericType && objType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
            {
                // For List<T> the name comes from T, so saving a List<Chapter> writes the same
                // file that a single Chapter would.
                type = objType.GetGenericArguments()[0];
            }
            else
            {
                type = objType;
            }

            string path = Path.Combine(exportDir.FullName, GetTableJsonName(type));
            SaveJson2File(JsonConvert.SerializeObject(obj), path);

        }

        /// <summary>
        /// Returns default(T), which is null for class and list types, when the file is absent.
        /// </summary>
        public static T GetTableData<T>(this DirectoryInfo exportDir)
        {
            Type type;
            Type objType = typeof(T);

            //如果是list 需要是特殊处理
            if (objType.IsGenericType && objType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
            {
                type = objType.GetGenericArguments()[0];
            }
            else
            {
                type = objType;
            }

            string filePath = Path.Combine(exportDir.FullName, GetTableJsonName(type));
            if (!File.Exists(filePath)) { return default(T); } ;
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath));
        }

        /// <summary>
        /// Returns -1 without adding anything when the file is missing, and 0 after appending it.
        /// </summary>
        public static int AddFile(this List<ResFileInfo> lstFilesInfo, string filePath)
        {
            if (!File.Exists(filePath)) { return -1; }
            lstFilesInfo.Add(new ResFileInfo() { FilePath = filePath });
            return 0;
        }

        /// <summary>
        /// Unlike AddFile, a missing folder is created rather than rejected, so an entry is
        /// appended on every call.
        /// </summary>
        public static void AddFolder(this List<ResFileInfo> lstFilesInfo, string folderPath)
        {
            if (!Directory.Exists(folderPath)) { Directory.CreateDirectory(folderPath); }
            lstFilesInfo.Add(new ResFileInfo() { FilePath = folderPath ,IsFolder = true});
        }

        /// <summary>
        /// Records the archive together with the directory it is to be extracted to. Only the
        /// archive's existence is checked; unZipDir is not checked.
        /// </summary>
        public static int AddZip(this List<ResFileInfo> lstFilesInfo, string filePath, string unZipDir)
        {
            if (!File.Exists(filePath)) { return -1; }
            lstFilesInfo.Add(new ResFileInfo() { FilePath = filePath, IsZip = true, UnzipDirPath = unZipDir });
            return 0;
        }

        private static void SaveJson2File(string json, string fileFullName)
        {
            FileInfo fileInfo = new FileInfo(fileFullName);
            if (fileInfo.Exists)
            {
                // The old file is deleted first so that CreateText starts from an empty file.
                fileInfo.Delete();
            }
            DirectoryInfo dirInfo = fileInfo.Directory;
            // Missing parent directories are created so the write does not fail on a fresh export
            // directory.
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }
            {
                using (StreamWriter streamWriter = fileInfo.CreateText())
                {
                    streamWriter.Write(json);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
        }

        private static string GetTableJsonName(Type type)
        {
            TableAttribute tableAttr = type.GetCustomAttributes(typeof(TableAttribute), true).FirstOrDefault() as TableAttribute;
            // Example: a type marked [Table("book")] maps to book.json. With no attribute, or an
            // empty Name, a type named Chapter maps to Chapter.json.
            return (tableAttr != null && !String.IsNullOrEmpty(tableAttr.Name) ? tableAttr.Name : type.Name) + ".json";
        }
    }

    /// <summary>
    /// One resource entry built by the Add helpers: a plain file, a folder (IsFolder), or an
    /// archive with its extraction target (IsZip, UnzipDirPath).
    /// </summary>
    public class ResFileInfo
    {
        public string FilePath { get; set; }

        public string UnzipDirPath { get; set; }

        public bool IsZip { get; set; }

        public bool IsFolder { get; set; }
    }
}
