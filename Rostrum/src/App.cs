using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows;
using DesktopTool;
using DigiBook.SDK.Context;
using MyMessageHub;
using Rostrum.BusinessContext;
using Rostrum.Entity;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using RostrumLauncher.Remoting;
using RostrumLauncher.ViewModels;
using SELMELIO.Cef;
using SELMELIO.Configuration;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using SignInService;

namespace Rostrum
{
    /// <summary>
    /// The teacher client: starts the settings store, usage tracking and the browser, signs the
    /// user in, tells the launcher it is up, and shows the floating toolbars (DesktopTool), which open
    /// everything else.
    /// </summary>
    public class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string serverUrl = ConfigurationManager.AppSettings["WebServerUrl"];

            var settings = new FileConfiguration();
            settings.Load(Path.Combine(baseDir, "Configuration.json"), "");
            ConfigManager.Init(settings);
            TrackerManager.Init(new TrackerFactory(new DefaultTrackerConfig
            {
                AppKey = "Rostrum",
                ServerUrl = serverUrl,
                PostTimeout = 5000,
                MaxRecordCountWhenPost = 50,
                ClearDataDay = 7,
                SpinTimeSeconds = 10,
                ScanCycle = 60000,
                AutoPost = true,
                PostDataCycle = 60000
            }));
            BrowserProcessStartHelper.SingleStart();

            SignIn();
            TellLauncher();

            MessageHub.Register("ReleaseAndClose", o =>
            {
                DigiSDKContext.Dispose();
                Shutdown();
                return true;
            });
            MessageHub.Register("Relogin", o =>
            {
                // The sign-in stand-in asks nothing, so signing in again is starting again: the
                // mutex is closed, not only released, so the new copy can create it.
                Program.Singleton.Close();
                Process.Start(Process.GetCurrentProcess().MainModule.FileName);
                Shutdown();
                return true;
            });
            GlobalToolBarData.OnlineMsgNavDlg = OnlineMsgNav;

            var horizon = new HorizonToolBar();
            GlobalToolBarData.HToolBarInstance = horizon;
            horizon.Show();
            var vertical = new VerticalToolBar();
            GlobalToolBarData.VToolBarInstance = vertical;
            vertical.Show();
            new VirtrualKB().Show();
            // The toolbars' shelf command and the end of class use the reader before any book
            // opens (made after the toolbars, so it is not the main window).
            DigiSDKContext.InitReader();
        }

        /// <summary>
        /// Signs the Windows user in (a stand-in for the sign-in service) and sets what the parts
        /// read after sign-in.
        /// </summary>
        private static void SignIn()
        {
            GlobalData.User = SignInClient.SignIn(Environment.UserName);
            GlobalData.CurrentUserSettings = UserSettingHelper.Instance.GetSetting(GlobalData.User.Uuid);
            GlobalData.AuthorizeData = "作业服务需要您授权将您的部分账户信息（用户id、姓名、任教班级）传递给作业平台，用于为您提供服务。";
            DigiSDKContext.InternalLogin(new global::Util.Http.Entity.Account { Uuid = GlobalData.User.Uuid, Token = GlobalData.User.Token });
        }

        /// <summary>
        /// The launcher waits for "Close" before it quits; it may not be running.
        /// </summary>
        private static void TellLauncher()
        {
            try
            {
                ChannelServices.RegisterChannel(new IpcClientChannel(), false);
                var launcher = (RemotingObject)Activator.GetObject(typeof(RemotingObject),
                    "ipc://" + MainWinViewModel.ServiceIpcPortName + "/Lancher");
                launcher.SendMessage("Close");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens a message's link: moduleKey names an enumModule (by name or number), path a page
        /// under it. False when no module of the client shows it.
        /// </summary>
        private static bool OnlineMsgNav(string moduleKey, string path = "")
        {
            enumModule module;
            if (!Enum.TryParse(moduleKey, true, out module))
                return false;
            switch (module)
            {
                case enumModule.OnClass:
                    return Navigate("OnClassNav", BusinessUrl.OnClass, path);
                case enumModule.ClassPrepare:
                    return Navigate("LessonCenterNav", BusinessUrl.PrepareLesson, path);
                case enumModule.EducationalResearch:
                    return Navigate("EducationalResearchNav", BusinessUrl.EducationalResearch, path);
                case enumModule.ResourceCenter:
                    return Navigate("ResCenterNav", BusinessUrl.ResourceCenter, path);
                case enumModule.PersonalCenter:
                    return Navigate("PersonalCenterNav", BusinessUrl.PersonalInfo, path);
                default:
                    return false;
            }
        }

        private static bool Navigate(string message, string page, string path)
        {
            MessageHub.Execute(message, string.IsNullOrEmpty(path) ? (message == "PersonalCenterNav" ? page : "") : HttpEngine.ReassembleNavUrl(page, path));
            return true;
        }
    }
}
