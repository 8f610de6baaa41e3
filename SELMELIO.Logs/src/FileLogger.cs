namespace SELMELIO.Logs
{
    /// <summary>
    /// Log lines of a category (such as the HTTP helper's "Sys_HttpHelp"), written to the log as
    /// "[category] message".
    /// </summary>
    public static class FileLogger
    {
        public static void WriteLog(string message, string category = "")
        {
            LogHelper.Instance.Info(string.IsNullOrEmpty(category) ? message : "[" + category + "] " + message);
        }
    }
}
