using System;

namespace SELMELIO.HttpProxy.Logger
{
    /// <summary>
    /// 带标题的日志
    /// </summary>
    static class LoggerEx
    {
        public static void Info(string title, string message)
        {
            SELMELIO.Logs.Logger.Info(title + " " + message);
        }

        public static void Error(string title, Exception ex)
        {
            // Concatenation uses ex.ToString(), so the stack trace is logged too.
            SELMELIO.Logs.Logger.Error(title + " " + ex);
        }
    }
}
