/*
 * Loads and initializes the CEF runtime once per process and shuts it down again, with a static
 * flag guarding repeat starts.
 */
using System;
using Xilium.CefGlue;

namespace SELMELIO.ZalreMex.Web {
    /// <summary>
    /// Cef运行时监视
    /// </summary>
    public class CefRuntimeHelper {
        private static bool IsStarted;
        /// <summary>
        /// Cefs the single start.
        /// </summary>
        public static int SingleStart(CefSettings cefSettings = null) {
            if(IsStarted) {
                return 0;
            }

            // Failures map to distinct codes: 1 for a missing native library, 2 for a CEF runtime
            // error on load, 3 for any other load error and 4 for an initialization error. 0 means
            // success or already started.
            try {
                CefRuntime.Load();
            } catch(DllNotFoundException) {
                return 1;
            } catch(CefRuntimeException) {
                return 2;
            } catch(Exception) {
                return 3;
            }

            var mainArgs = new CefMainArgs(new string[] { "" });

            var app = new CefTeacherApp();

            // A value other than -1 means this process ran as a CEF sub-process and has finished,
            // so its exit code is returned without initializing.
            var exitCode = CefRuntime.ExecuteProcess(mainArgs, app);
            if(exitCode != -1) {
                return exitCode;
            }

            if(cefSettings == null) {
                cefSettings = new CefSettings() {
                    CachePath = "cache",
                    SingleProcess = false,
                    MultiThreadedMessageLoop = true,
                    LogSeverity = CefLogSeverity.Disable,
                    LogFile = "debug.log",
                    NoSandbox = false
                };
            }
            try {
                CefRuntime.Initialize(mainArgs, cefSettings, app);
            } catch(CefRuntimeException) {
                return 4;
            }
            IsStarted = true;
            return 0;
        }

        /// <summary>
        /// Clearing the flag lets SingleStart run again after shutdown.
        /// </summary>
        public static void Shutdown() {
            CefRuntime.Shutdown();
            IsStarted = false;
        }
    }
}
