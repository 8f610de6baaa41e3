using SELMELIO.Utilities;
using SELMELIO.Logs;
using System;
using System.Windows;
using System.Threading;
using SELMELIO.Threading;
using System.Diagnostics;
using SELMELIO.Data;
using System.Security;
using System.Security.Permissions;
using System.Runtime.ExceptionServices;
using SELMELIO.OsInfo;
using SELMELIO.Windows;
using SELMELIO.DataAnalytics;
using Xilium.CefGlue;
using SELMELIO.ZalreMex.Web;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex {
    /// <summary>
    /// Application
    /// </summary>
    public partial class App : Application {
        private static Mutex mutexSingleton;

        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        public App() {
            InitializeComponent();
            ClientUpdateHelper.AutoUpdate(ApplicationConsts.SELMELIO_CLIENT_ID);
            RegisterEvent();
        }

        /// <summary>
        /// Registers the event.
        /// </summary>
        private void RegisterEvent() {
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            Exit += App_Exit;
        }

        /// <summary>
        /// Handles the UnhandledException event of the CurrentDomain control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="UnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            var ex = e.ExceptionObject as Exception;
            if (ex != null) {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Handles the Exit event of the App control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ExitEventArgs"/> instance containing the event data.</param>
        private void App_Exit(object sender, ExitEventArgs e) {
            var currentProcess = Process.GetCurrentProcess();
            var processName = currentProcess.ProcessName;

            ProcessHelper.DeleteProcessByName(processName);
        }

        /// <summary>
        /// 未处理的错误
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DispatcherUnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            LogHelper.Instance.Error(e.Exception);
            e.Handled = true;
        }

        /// <summary>
        /// 发现应用程序是否已经运行
        /// </summary>
        [PermissionSet(SecurityAction.LinkDemand, Name = "Everything")]
        private static bool HasRunningApp() {
            bool isOnly;
            mutexSingleton = new Mutex(true, "{5230CD3D-C4FC-4E97-9156-F336115514C5}",
                                      out isOnly);
            return !isOnly;
        }

        /// <summary>
        /// 方法-程序主入口
        /// </summary>
        [STAThread]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private static int Main(string[] args) {
            var currentProcess = Process.GetCurrentProcess();
            var process = ProcessHelper.GetParentProcess(currentProcess.Handle);
            if(process != null && string.Compare(process.ProcessName, currentProcess.ProcessName, StringComparison.OrdinalIgnoreCase) == 0) {
                AppStartContext.Instance.OnSubProcessStart(args);
                return 0;
            }

            // One client at a time: a second start ends here (CEF sub-processes returned above).
            if(HasRunningApp()) {
                return 0;
            }

            var startResult = AppStartContext.Instance.OnStart(args);
            if(startResult != 0) {
                return startResult;
            }

            if(Environment.OSVersion.IsLessThan(OsVersion.Windows10)) {
                RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
            }

            FixPopupBug();
            new App().Run();

            CefRuntimeHelper.Shutdown();

            return 0;
        }

        /// <summary>
        /// Fixes the popup bug.
        /// </summary>
        private static void FixPopupBug() {
            // 修复ToolTip位置bug：
            // http://stackoverflow.com/questions/8510021/wpf-tool-tip-placement-bug-on-screens-that-are-in-portrait-mode
            // http://connect.microsoft.com/VisualStudio/feedback/details/501652/wpf-tooltips-are-misplaced-in-a-multi-monitor-setup
            try {
                if (SystemParameters.MenuDropAlignment) {
                    typeof(SystemParameters).GetField("_menuDropAlignment", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                        .SetValue(null, false);
                }
            } catch {
                // Ignore
            }
        }
    }
}
