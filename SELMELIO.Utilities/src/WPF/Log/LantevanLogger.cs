using SELMELIO.Logs;

namespace SELMELIO.Utilities.WPF.Log
{
    /// <summary>
    /// The reader SDK's logger: tagged lines into the program's log.
    /// </summary>
    public class LantevanLogger
    {
        private static readonly LantevanLogger sInstance = new LantevanLogger();

        public static LantevanLogger Instance()
        {
            return sInstance;
        }

        /// <summary>
        /// A debug line under the caller's tag.
        /// </summary>
        public void D(string tag, string message)
        {
            LogHelper.Instance.Debug("[" + tag + "] " + message);
        }
    }
}
