using SELMELIO.Logs;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// Static logging calls, written through LogHelper.
    /// </summary>
    public static class LogWrapper
    {
        public static void Error(string message)
        {
            LogHelper.Instance.Error(message);
        }
    }
}
