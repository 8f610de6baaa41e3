using SELMELIO.DataAnalytics.Tracker;

namespace SELMELIO.DataAnalytics.Bootstrap
{
    /// <summary>
    /// All members are static, so one tracker, real-time tracker and scanner are shared by the
    /// whole application domain.
    /// </summary>
    public class TrackerManager
    {
        private static ITracker _tracker = null;
        private static ITracker _rtTracker = null;
        private static IScanner _scanner = null;

        public static bool IsDebuggerEnabled
        {
            get
            {
                return true;
            }
            set
            {

            }
        }

        public static ITracker Tracker
        {
            get
            {
                return null;
            }
            private set
            {

            }
        }

        public static ITracker RtTracker
        {
            get
            {
                return null;
            }
            private set
            {

            }
        }

        private static IScanner Scanner
        {
            get
            {
                return null;
            }
            set
            {
            }

        }

        /// <summary>
        /// trackerName and scannerName are optional, so callers may pass only the factory.
        /// </summary>
        public static void Init(TrackerFactory factory, string trackerName = "", string scannerName = "")
        {
        }

        private static void CurrentDomain_ProcessExit(object sender, object e)
        {
        }
    }
}
