using System;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 资源文件格式: extensions (lower case, with the dot) by kind.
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

        public static readonly List<string> lstFormateSound = new List<string> { ".mp3", ".wav", ".wma", ".aac", ".m4a" };

        public static readonly List<string> lstFormateMV = new List<string> { ".mp4", ".flv", ".avi", ".wmv", ".mov", ".mkv", ".mpg" };

        /// <summary>
        /// 下载时改名的扩展名: 加密的教材文件（.lantevan）保存为.pdf
        /// </summary>
        public static readonly Dictionary<string, string> ExtensionMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".lantevan", ".pdf" }
        };
    }
}
