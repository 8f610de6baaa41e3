using System.Diagnostics;

namespace SELMELIO.DataAnalytics.Debugging
{
    /// <summary>
    /// Writes debug output to the trace listeners.
    /// </summary>
    static class Debugger
    {
        internal static void Write(object message)
        {
            Trace.WriteLine(message);
        }
    }
}
