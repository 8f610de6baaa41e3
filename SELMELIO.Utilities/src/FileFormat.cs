using System;
using System.Collections.Generic;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 资源文件格式: the file extensions (with their dot, lower case) the clients sort resources by.
    /// </summary>
    public static class FileFormat
    {
        /// <summary>
        /// 加密资源的格式后缀（FileFormat 以".aes"结尾）
        /// </summary>
        public const string AES = "aes";

        /// <summary>
        /// 文件夹资源的扩展名
        /// </summary>
        public const string DirectoryFlag = ".dir";

        /// <summary>
        /// 重复资源（H5页面包）的扩展名
        /// </summary>
        public const string RESREPEAT_FILETYPE = ".h5f";

        /// <summary>
        /// GeoGebra文件的扩展名
        /// </summary>
        public const string G = ".ggb";

        public static readonly List<string> lstFormateImage = new List<string> { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        public static readonly List<string> lstFormateSound = new List<string> { ".mp3", ".wav", ".wma", ".aac", ".m4a", ".ogg", ".amr" };

        public static readonly List<string> lstFormateMV = new List<string> { ".mp4", ".avi", ".wmv", ".flv", ".f4v", ".mov", ".mkv", ".mpg", ".mpeg", ".rm", ".rmvb", ".3gp", ".m4v" };

        /// <summary>Picture extensions, with and without their dot (resource formats are stored either way).</summary>
        public static readonly HashSet<string> ImageExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".jpg", ".jpeg", ".png", ".bmp", ".gif", "jpg", "jpeg", "png", "bmp", "gif"
        };

        /// <summary>
        /// Extensions whose files are kept under another (下载时改名的扩展名): the protected textbook
        /// files (.lantevan) are saved as .pdf; MP3 resources are served as protected MP4 files, so
        /// their cached copies take that name.
        /// </summary>
        public static readonly Dictionary<string, string> ExtensionMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".lantevan", ".pdf" },
            { ".mp3", ".mp4" }
        };
    }
}
