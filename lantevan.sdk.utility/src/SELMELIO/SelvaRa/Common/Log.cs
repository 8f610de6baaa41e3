using SELMELIO.Logs;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The transfer helpers' log, written through LogHelper.
    /// </summary>
    public static class Log
    {
        public static void WriteLog(string message)
        {
            LogHelper.Instance.Info(message);
        }
    }
}
