/*
 * Starts the WPF client. A CEF sub-process launch exits at once with its own code. A launch whose
 * token owner equals its user relaunches itself through the shell's runas verb and quits.
 * Otherwise the code hooks global exception handlers, reads host, httpMode and clientId from
 * config, and prefixes the host to the server and login URLs. It then loads Configuration.json and
 * starts the tracker, CEF and the reader SDK in that order before WPF's own startup runs.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows;
using lantevan.sdk.context;
using lantevan.sdk.sdkContext;
using SELMELIO.Logs;
using lantevan.sdk.core;
using lantevan.sdk.reader.View.Textbook;
using SELMELIO.OsInfo;
using System.Windows.Threading;
using SELMELIO.SelvaRa.Common;
using SELMELIO.LantevanUtility;
using System.Security.Principal;
using SELMELIO.Cef;
using SELMELIO.Configuration;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.ZalreMex.Common;

namespace TALMETIA
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // CEF starts this program again for its sub-processes: they run its render side only.
            int subProcessExit = BrowserProcessStartHelper.ExecuteSubProcess(e.Args);
            // A non-negative result is the exit code of a finished sub-process, so this instance
            // stops before elevation or config; a negative result means this is the main process.
            if (subProcessExit >= 0)
            {
                Shutdown(subProcessExit);
                return;
            }
            // Only an instance whose token owner differs from its user gets past this block;
            // otherwise a copy is started with the runas verb and this one exits whether or not
            // that start succeeded.
            if (WindowsIdentity.GetCurrent().Owner == WindowsIdentity.GetCurrent().User)
            {
                try
                {
                    Process.Start(new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName) { UseShellExecute = true, Verb = "runas" });
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    // A declined or failed elevated start surfaces as Win32Exception and is only
                    // logged.
                    LogHelper.Instance.Error("Elevated start was not completed: " + ex.ToString());
                }
                Current.Shutdown();
                return;
            }
            // The handlers are attached after the sub-process and elevation exits, so only the
            // continuing instance reports unhandled errors.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            string host = string.Empty, httpMode = string.Empty;
            try
            {
                host = ConfigHelper.GetKeyValue("host");
                httpMode = ConfigHelper.GetKeyValue("httpMode");
                if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(httpMode))
                {
                    MessageBox.Show("读取配置文件失败，请检查配置项中是否有host节点和httpMode节点");
                    Current.Shutdown();
                    // Returning inside the try skips every later init step, including the clientId
                    // check.
                    return;
                }
                // The slash is added so that the URL suffixes join cleanly, e.g. host "srv"
                // becomes "srv/" before it is prepended.
                if (!host.EndsWith("/"))
                {
                    host += "/";
                }
                AppConstants.SERVER_URL = host + AppConstants.SERVER_URL;
                AppConstants.LOGIN_URL = host + AppConstants.LOGIN_URL;
                AppConstants.CLIENT_ID = ConfigHelper.GetKeyValue("clientId");
            }
            catch (Exception ex)
            {
                // A read error is only logged and startup goes on, so the clientId check below is
                // what stops an unreadable configuration.
                LogHelper.Instance.Error("读取配置文件失败，请检查配置项中是否有host节点和httpMode节点,错误详情：" + ex.ToString());
            }
            if (string.IsNullOrEmpty(AppConstants.CLIENT_ID))
            {
                throw new Exception("请在配置文件中填写正确的clientid");
            }
            WebApiConstants.HTTPMODE = httpMode;
            var settings = new FileConfiguration();
            settings.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration.json"), "");
            ConfigManager.Init(settings);
            InitTracker();
            BrowserProcessStartHelper.SingleStart();
            // The flag is true only when the OS version is below Windows 10.
            SDKContext.Instance.Init(AppConstants.SERVER_URL, AppConstants.CLIENT_ID, Environment.OSVersion.IsLessThan(OsVersion.Windows10), "161");
            //新版界面样式的使用
            SdkConstants.IsUseJuniorStyle = false;
            SdkConstants.IsAutoActiveTextbook = true;
            base.OnStartup(e);
        }

        /// <summary>
        /// The tracker posts to appSettings TrackerServerUrl; without it every event is dropped.
        /// </summary>
        private static void InitTracker()
        {
            TrackerManager.Init(new DefaultTrackerConfig
            {
                AppKey = "TALMETIA",
                ServerUrl = ConfigurationManager.AppSettings["TrackerServerUrl"],
                PostTimeout = 10000,
                MaxRecordCountWhenPost = 50,
                ClearDataDay = 7,
                SpinTimeSeconds = 10
            });
        }

        /// <summary>
        /// 窗口加载完成之后加载文本控件对象，解决精品课程学习页面加载缓慢的问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Invoke runs the PDF SDK init on the dispatcher thread and blocks the caller until it
            // finishes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                BaseBookReader.Instance.InitPdfSdkOnStartup();
            })); 
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the application running after the message box
            // closes.
            e.Handled = true;
            Console.WriteLine(e.Exception?.ToString());
            MessageBox.Show(e.Exception?.ToString());
        }
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Unlike the dispatcher handler, this one can only report: the event offers no way to
            // mark the exception handled.
            Console.WriteLine(e.ExceptionObject?.ToString());
            MessageBox.Show(e.ExceptionObject?.ToString());
        }
    }
}
