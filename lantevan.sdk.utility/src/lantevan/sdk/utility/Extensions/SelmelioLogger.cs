using System;
using SELMELIO.Logs;

namespace lantevan.sdk.utility.Extensions
{
    /// <summary>
    /// Logs exceptions that are handled and only matter to developers.
    /// </summary>
    public static class SelmelioLogger
    {
        public static void DevException(Exception ex)
        {
            LogHelper.Instance.Debug(ex.ToString());
        }
    }
}
