using System;
using SELMELIO.Logs;

namespace SELMELIO.Log
{
    /// <summary>
    /// 日志 - 网络模块用, writes through the shared LogHelper.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Each level writes to the matching LogHelper level.
        /// </summary>
        public static void Info(string message)
        {
            LogHelper.Instance.Info(message);
        }

        public static void Warn(string message)
        {
            LogHelper.Instance.Warn(message);
        }

        public static void Error(string message)
        {
            LogHelper.Instance.Error(message);
        }

        /// <summary>
        /// Hands LogHelper the exception itself, not its message.
        /// </summary>
        public static void LogException(Exception ex)
        {
            LogHelper.Instance.Error(ex);
        }
    }
}
