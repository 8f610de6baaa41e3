using System;
using System.IO;
using SELMELIO.Logs;
using SELMELIO.Models;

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
        /// The public cloud's folder on the resource servers (pub_cloud/&lt;kind&gt;/&lt;book&gt;/...).
        /// </summary>
        public static string PubCloudDir
        {
            get { return "pub_cloud"; }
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

        /// <summary>
        /// 保存Cef下载生成本地图片文件全名称: the local copy of the user's photo.
        /// </summary>
        public static string LocalPhotoFullName { get; set; }

        /// <summary>The address of a file server.</summary>
        public static string CreateWebSrvUrlByDev(DeviceModel dev)
        {
            return "http://" + dev.Host + ":" + dev.Port + dev.RootUrl;
        }

        /// <summary>The address of an object-store (bucket) server.</summary>
        public static string CreateAliyunWebSrvUrl(DeviceModel dev)
        {
            return "http://" + dev.Bucket + "." + dev.EndPoint;
        }

        /// <summary>Writes the text to the file (replacing it, making its folder); false on a failure.</summary>
        public static bool SaveContentToFile(string strContent, string fileFullName)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileFullName));
                File.WriteAllText(fileFullName, strContent);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[ExplorerHelper.SaveContentToFile]:" + ex.Message);
                return false;
            }
        }

        /// <summary>The text of the file; empty when it is missing or can't be read.</summary>
        public static string GetContentFromFile(string fileFullName)
        {
            try
            {
                return File.Exists(fileFullName) ? File.ReadAllText(fileFullName) : string.Empty;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("[ExplorerHelper.GetContentFromFile]:" + ex.Message);
                return string.Empty;
            }
        }
    }
}
