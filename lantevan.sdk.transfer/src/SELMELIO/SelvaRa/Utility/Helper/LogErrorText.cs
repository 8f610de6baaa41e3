using System;
using SELMELIO.Logs;

namespace SELMELIO.SelvaRa.Utility.Helper
{
    internal static class LogErrorText
    {
        /// <summary>
        /// Writes the text into the log file as an error; a failing log never stops the caller.
        /// </summary>
        public static void TryWriteFileLog(string text)
        {
            try
            {
                LogHelper.Instance.Error(text);
            }
            catch (Exception)
            {
            }
        }
    }
}
