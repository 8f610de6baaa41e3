/*
 * Static entry point for analytics. Init asks a TrackerFactory for a main tracker, a realtime
 * tracker and a scanner, starts the scanner, and hooks process exit so the scanner is stopped and
 * both trackers are closed. The config overload picks the empty tracker and scanner names when no
 * server URL is set. All state is static and shared by every caller, and OnEvent does nothing
 * until Init has set Tracker.
 */
using System;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Debugging;
using SELMELIO.DataAnalytics.Tracker;

namespace SELMELIO.DataAnalytics.Bootstrap
{
    public class TrackerManager
    {
        private static ITracker _tracker = null;
        private static ITracker _rtTracker = null;
        private static IScanner _scanner = null;

        /// <summary>
        /// This flag lives in DebugTracer, so setting it here changes debugging for everything that
        /// reads DebugTracer.
        /// </summary>
        public static bool IsDebuggerEnabled
        {
            get
            {
                return DebugTracer.IsDebuggerEnabled;
            }
            set
            {
                DebugTracer.IsDebuggerEnabled = value;
            }
        }

        public static ITracker Tracker
        {
            get
            {
                return _tracker;
            }
            private set
            {
                _tracker = value;
            }
        }

        public static ITracker RtTracker
        {
            get
            {
                return _rtTracker;
            }
            private set
            {
                _rtTracker = value;
            }
        }

        /// <summary>
        /// Scanner is private, and only Init and the exit handler use it.
        /// </summary>
        private static IScanner Scanner
        {
            get
            {
                return _scanner;
            }
            set
            {
                _scanner = value;
            }

        }

        public static void Init(TrackerFactory factory, string trackerName = "", string scannerName = "")
        {
            Tracker = factory.CreateTracker(trackerName);
            // The realtime tracker is always requested by its fixed name, even when the empty
            // names were chosen for the others.
            RtTracker = factory.CreateTracker(TrackerFactory.RealtimeTrackerName);
            Scanner = factory.CreateScanner(scannerName);
            Scanner.Start();
            // Without this handler, the scanner would not be stopped and the trackers would not be
            // closed when the process ends.
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
        }

        /// <summary>
        /// Starts tracking toward config's ServerUrl, through factory when the host makes its own
        /// from config; with no server, every event is dropped (the empty tracker and scanner).
        /// </summary>
        public static void Init(ITrackerConfig config, TrackerFactory factory = null)
        {
            bool noServer = string.IsNullOrEmpty(config.ServerUrl);
            // With ServerUrl null or "", both names become the empty variants. Otherwise both are
            // string.Empty, which is also Init's default.
            Init(factory ?? new TrackerFactory(config), noServer ? TrackerFactory.EmptyTrackerName : string.Empty,
                noServer ? TrackerFactory.EmptyScannerName : string.Empty);
        }

        /// <summary>
        /// Records a reader action with the page it happened on.
        /// </summary>
        public static void OnEvent(ActionType actionType, int pageIndex)
        {
            // An action named "Open" on page 3 gives ActionId "open" and Params "page:3". Events
            // go only to Tracker, never to RtTracker.
            Tracker?.OnEvent(new EventActivity
            {
                ActionId = actionType.ToString().ToLowerInvariant(),
                Params = "page:" + pageIndex
            });
        }

        private static void CurrentDomain_ProcessExit(object sender, object e)
        {
            // The scanner stops before the trackers close, and the null checks allow exit before
            // Init.
            Scanner?.Stop();
            Tracker?.Close();
            RtTracker?.Close();
        }
    }
}
