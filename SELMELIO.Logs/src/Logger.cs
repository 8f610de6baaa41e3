using System;

namespace SELMELIO.Logs
{
    /// <summary>
    /// Static shortcuts to LogHelper.Instance.
    /// </summary>
    public static class Logger
    {
        public static void Error(Exception ex)
        {
            LogHelper.Instance.Error(ex);
        }

        public static void Error(string message)
        {
            LogHelper.Instance.Error(message);
        }

        /// <summary>
        /// An error of a module within a category, as "[category/module] message".
        /// </summary>
        public static void Error(string category, string module, string message)
        {
            LogHelper.Instance.Error(string.Format("[{0}/{1}] {2}", category, module, message));
        }

        public static void Info(string message)
        {
            LogHelper.Instance.Info(message);
        }

        public static void Debug(string format, params object[] args)
        {
            LogHelper.Instance.Debug(string.Format(format, args));
        }
    }
}
