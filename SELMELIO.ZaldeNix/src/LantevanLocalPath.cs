using System;
using System.IO;

namespace SELMELIO.ZaldeNix
{
    /// <summary>
    /// 本地程序文件路径: pictures and tools shipped beside the program.
    /// </summary>
    public static class LantevanLocalPath
    {
        private static string BaseDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// 页面上资源图标: Images/Annot/{local|cloud}/{扩展名}{_big}.png，没有该类型时用default；isLocal 为资源在本机（只在云端的资源用 cloud）
        /// </summary>
        public static string GetImagePath(string extension, bool isBig, bool isLocal)
        {
            string dir = Path.Combine(BaseDir, "Images", "Annot", isLocal ? "local" : "cloud");
            string suffix = isBig ? "_big.png" : ".png";
            string name = (extension ?? string.Empty).TrimStart('.').ToLowerInvariant();
            string path = Path.Combine(dir, name + suffix);
            return File.Exists(path) ? path : Path.Combine(dir, "default" + suffix);
        }

        public static string GetNoteImagePath()
        {
            return Path.Combine(BaseDir, "Images", "Annot", "note.png");
        }

        public static string GetLoadingImagePath()
        {
            return Path.Combine(BaseDir, "Images", "loading.gif");
        }

        public static string GetffmpegPath()
        {
            return Path.Combine(BaseDir, "ffmpeg", "ffmpeg.exe");
        }
    }
}
