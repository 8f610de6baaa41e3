using System;
using System.IO;
using System.ComponentModel.Composition.Hosting;
using Xilium.CefGlue;
using Xilium.CefGlue.Wrapper;
using SELMELIO.Logs;

using SELMELIO.Cef;
using System.ComponentModel.Composition.ReflectionModel;
using SELMELIO.Configuration;

namespace SELMELIO.Cef
{
    /// <summary>
    /// This is helper class for starting Browser process application.
    /// </summary>
    public class BrowserProcessStartHelper
    {
        private static bool IsStarted;

        public static int SingleStart(string dataSentToRender = "", bool deleteCache = true,
            CefSettings cefSettings = null, 
            string flashSecurityPath = "")
        {
            int result;
            var start = BrowserProcessStartHelper.IsStarted;
            if (!start)
            {
                BrowserProcessStartHelper.IsStarted = true;
                var application = new BrowserProcessApp();

                // cef settings are lazy setting, if the cefSettings is null, default settings are assigned to it.
                cefSettings = cefSettings ?? CreateDefaultSetting();

                try
                {
                    bool cfr = CefRuntime.Initialize(new CefMainArgs(new string[] { "" }), cefSettings, application, IntPtr.Zero);
                    RegisterMessageRouter();
                    result = 1;
                }
                catch (Exception ex)
                {
                    // Cef runtime is already loaded.
                    string message = ex.Message;
                    Log.Logger.Info(message);
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        public static void Shutdown()
        {
            CefRuntime.Shutdown();
        }

        /// <summary>
        /// CEF starts the program again for its sub-processes (an argument --type=...): they run
        /// CEF's render side only. Gives their exit code, or -1 in the program's own process.
        /// </summary>
        public static int ExecuteSubProcess(string[] args)
        {
            if (!System.Linq.Enumerable.Any(args, a => a.StartsWith("--type=")))
            {
                return -1;
            }
            CefRuntime.Load();
            return CefRuntime.ExecuteProcess(new CefMainArgs(args), new RenderProcessApp());
        }

        private static void RegisterMessageRouter()
        {
            var router = new CefMessageRouterBrowserSide(new CefMessageRouterConfig());
            CefInternalHelper.RouterBrowserSide = router;
#if DEBUG
            DetailConsoleHelper.WriteLine(router.Address + " has registered");
#endif
        }

        public static void PostTask(CefThreadId threadId, Action action)
        {
            CefRuntime.PostTask(threadId, new ActionTask(action));
        }
        
        internal sealed class ActionTask : CefTask
        {
            public Action _action;

            public ActionTask(Action action)
            {
                if (action == null)
                {
                    throw new ArgumentNullException("action");
                }
                _action = action;
            }

            protected override void Execute()
            {
                _action();
            }
        }

        /// <summary>
        /// This method creates default setting as CefSettings for browser process.
        /// CefSettings has these proerpies.
        /// 
        /// <para>
        /// UserDataPath: The user data directory. If UserDataPath is not provided, temp data will stored in the AppData directory.
        /// RemoteDebuggingPort: CEF has url for debugging purpose. This is how we can debug CEF with CEF.
        /// </para>
        /// </summary>
        /// <returns>Default setting object</returns>
        public static CefSettings CreateDefaultSetting()
        {
            var setting = new CefSettings();
            setting.BackgroundColor = new CefColor(255, 51, 51, 51);
            if (SELMELIO.Configuration.Cef.Instance.UseBlankBackground)
            {
                setting.BackgroundColor = new CefColor(0, 0, 0, 0);
            }
            setting.LocalesDirPath = SELMELIO.Configuration.Cef.Instance.LocalesDirectory;
            setting.LogFile = SELMELIO.Configuration.Cef.Instance.LogFilePath;
            var port = SELMELIO.Configuration.Commons.Instance.CurrentHSPPort;
            if (port <= short.MinValue)
            {
                port = 8001;
            }
            setting.RemoteDebuggingPort = port;
            try
            {
                var cacheDir = SELMELIO.Configuration.Cef.Instance.UserDataDirectory;
                setting.CachePath = cacheDir;
                if (!Directory.Exists(cacheDir))
                {
                    Directory.CreateDirectory(cacheDir);
                }
                setting.UserDataPath = cacheDir;
            }
            catch (Exception)
            {
#if DEBUG
                throw;
#endif
            }

            setting.PersistSessionCookies = true;
            setting.ResourcesDirPath = SELMELIO.Configuration.Cef.Instance.ResourcesDirectory;


            CefLogSeverity severity;
            var isValid = Enum.TryParse<CefLogSeverity>(SELMELIO.Configuration.Cef.Instance.LogSeverityLevelInMain, true, out severity);
            if (isValid)
            {
                setting.LogSeverity = severity;
            }

            return setting;
        }
    }
}
