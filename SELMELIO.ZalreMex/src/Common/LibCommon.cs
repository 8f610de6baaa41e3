using System.IO;
using SELMELIO.Utilities;
using SELMELIO.ZaldeNix;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 拖放资源的类别和本地资源根目录
    /// </summary>
    public static class LibCommon
    {
        /// <summary>
        /// 音频、视频和图片为媒体，其余为工具
        /// </summary>
        public static ResourceFormatType GetResourceDragType(string filePath)
        {
            // Lowercased before lookup, so the lists must hold lower-case extensions with the dot.
            string ext = (Path.GetExtension(filePath) ?? string.Empty).ToLower();
            // Anything unrecognised, including a file with no extension, counts as Tool.
            return FileFormat.lstFormateMV.Contains(ext) || FileFormat.lstFormateSound.Contains(ext) || FileFormat.lstFormateImage.Contains(ext)
                ? ResourceFormatType.Media : ResourceFormatType.Tool;
        }

        /// <summary>
        /// 本地资源根目录（以目录分隔符结尾）
        /// </summary>
        public static string GetLocalFlagPath()
        {
            // Ends with a separator, for example ...\Data\, so relative names can be appended
            // directly.
            return UtilityHelper.GetDataDir() + Path.DirectorySeparatorChar;
        }
    }
}
