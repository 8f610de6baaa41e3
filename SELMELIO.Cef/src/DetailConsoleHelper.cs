namespace SELMELIO.Cef
{
    /// <summary>
    /// Debug output of the CEF start-up.
    /// </summary>
    internal static class DetailConsoleHelper
    {
        public static void WriteLine(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }
    }
}
