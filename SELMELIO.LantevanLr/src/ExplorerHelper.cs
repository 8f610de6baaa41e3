using System;
using System.IO;
using SELMELIO.Logs;

namespace SELMELIO.LantevanLr.Common
{
    public static class ExplorerHelper
    {
        /// <summary>
        /// Deletes the file when it is there; a failure is logged.
        /// </summary>
        public static void DeleteFile(string fileFullName)
        {
            try
            {
                if (File.Exists(fileFullName))
                    File.Delete(fileFullName);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("DeleteFile 删除文件错误:" + ex.Message);
            }
        }
    }
}
