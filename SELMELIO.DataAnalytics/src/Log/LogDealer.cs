using System;
using SELMELIO.DataAnalytics.Debugging;
using SELMELIO.Logs;

namespace SELMELIO.DataAnalytics.Log
{
    /// <summary>
    /// Tracker messages: information and errors go to the program's log, debug output to the
    /// debug tracer.
    /// </summary>
    static class LogDealer
    {
        internal static void Info(string format, params object[] args)
        {
            LogHelper.Instance.Info(string.Format(format, args));
        }

        internal static void Debug(string format, params object[] args)
        {
            DebugTracer.Write(string.Format(format, args));
        }

        internal static void Error(string message, Exception e)
        {
            LogHelper.Instance.Error(message + ": " + e);
        }
    }
}
