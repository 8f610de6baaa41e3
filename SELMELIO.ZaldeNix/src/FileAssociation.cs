using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SELMELIO.Models;

namespace SELMELIO.ZaldeNix
{
    /// <summary>
    /// 文件关联: the program Windows opens a file type with.
    /// </summary>
    public static class FileAssociation
    {
        private const int ASSOCSTR_EXECUTABLE = 2;
        private const int ASSOCSTR_FRIENDLYAPPNAME = 4;

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int AssocQueryString(int flags, int str, string assoc, string extra, StringBuilder outBuffer, ref uint outSize);

        /// <summary>
        /// 查询文件扩展名的默认打开程序；没有关联时返回false
        /// </summary>
        public static bool GetDefaultApplication(string filePath, out DefaultApplicationModel model)
        {
            model = null;
            string ext = Path.GetExtension(filePath);
            if (string.IsNullOrEmpty(ext))
            {
                return false;
            }
            try
            {
                string exe = Query(ext, ASSOCSTR_EXECUTABLE);
                if (string.IsNullOrEmpty(exe) || !File.Exists(exe))
                {
                    return false;
                }
                model = new DefaultApplicationModel { Extension = ext, Path = exe, Name = Query(ext, ASSOCSTR_FRIENDLYAPPNAME) };
                return true;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return false;
            }
        }

        private static string Query(string ext, int what)
        {
            uint size = 0;
            AssocQueryString(0, what, ext, null, null, ref size);
            if (size == 0)
            {
                return null;
            }
            var buffer = new StringBuilder((int)size);
            return AssocQueryString(0, what, ext, null, buffer, ref size) == 0 ? buffer.ToString() : null;
        }
    }
}
