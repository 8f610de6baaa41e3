using System;
using System.IO;

namespace lantevan.Brivenex.Commands
{
    /// <summary>
    /// 演示文档: the files a courseware can be made from.
    /// </summary>
    public class PPTCommand
    {
        /// <summary>
        /// The file exists, is no larger than maxSizeMb (MB) and, when checkExtension, is a .ppt or
        /// .pptx.
        /// </summary>
        public bool CheckFile(string fileName, int maxSizeMb, bool checkExtension)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return false;
            }
            var ext = Path.GetExtension(fileName);
            if (checkExtension && !string.Equals(ext, ".ppt", StringComparison.OrdinalIgnoreCase) && !string.Equals(ext, ".pptx", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return new FileInfo(fileName).Length <= maxSizeMb * 1024L * 1024L;
        }
    }
}
