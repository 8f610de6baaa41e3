using SELMELIO.Logs;

namespace SELMELIO.Log
{
    /// <summary>
    /// 应用调试日志
    /// </summary>
    public static class AppLogHandle
    {
        /// <summary>
        /// Writes at debug level through the shared LogHelper.
        /// </summary>
        public static void ShowDebugLog(string message)
        {
            LogHelper.Instance.Debug(message);
        }
    }
}
