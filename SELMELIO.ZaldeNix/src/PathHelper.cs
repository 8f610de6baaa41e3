using System;
using System.IO;

namespace SELMELIO.ZaldeNix
{
    /// <summary>
    /// 路径转换: user resources carry a server path /{机构}/{用户}/{相对文件名}; locally the
    /// relative part sits under the user's resource folder.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// 服务器路径去掉机构和用户两级后的相对文件名（本地分隔符）
        /// </summary>
        public static string GetRelativeFileName(string serverPath)
        {
            if (string.IsNullOrEmpty(serverPath))
            {
                return string.Empty;
            }
            string[] parts = serverPath.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 2)
            {
                return parts.Length == 0 ? string.Empty : parts[parts.Length - 1];
            }
            return string.Join("\\", parts, 2, parts.Length - 2);
        }

        /// <summary>
        /// 服务器保存目录: 服务器路径去掉文件名
        /// </summary>
        public static string GetServerSaveDir(string serverPath)
        {
            if (string.IsNullOrEmpty(serverPath))
            {
                return string.Empty;
            }
            string path = serverPath.Replace('\\', '/');
            int index = path.LastIndexOf('/');
            return index <= 0 ? "/" : path.Substring(0, index);
        }

        /// <summary>
        /// 转换为本地路径分隔符
        /// </summary>
        public static string GetConvertPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            return path.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// 资源文件所在目录
        /// </summary>
        public static string GetResDirPathByFullPath(string fullPath)
        {
            string dir = Path.GetDirectoryName(GetConvertPath(fullPath));
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return dir;
        }

        /// <summary>
        /// 新的相对文件名: 原名后加时间戳，复制时不覆盖原文件
        /// </summary>
        public static string CreateRelativeFileName(string relativeFileName)
        {
            string dir = Path.GetDirectoryName(relativeFileName) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(relativeFileName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            return Path.Combine(dir, name + Path.GetExtension(relativeFileName));
        }
    }
}
