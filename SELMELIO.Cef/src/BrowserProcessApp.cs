using System;
using System.ComponentModel.Composition;
using Xilium.CefGlue;

using SELMELIO.Cef;
using SELMELIO.Configuration;

[assembly: System.Security.SecurityRules(System.Security.SecurityRuleSet.Level1)]
namespace SELMELIO.Cef
{
    /// <summary>
    /// This is an application supporting Cef, which is running on browser process.
    /// 
    /// Chromium supports multi-process architecture, meaning that browser is running 
    /// on two processes (at least).
    /// 
    /// One process is the main process: This manages user interactions on browser, such as open and goto, or make a switch tag and etc.
    /// The other process is the renderer process: This handles drawing pages. Formaly and CefApp, CefBrowserHandler, or CefClient can 
    /// work properly on this process.
    /// 
    /// What is CefCommandLine? In command prompt (of course, in Windows, but Mono also support on Linux, 
    /// on OS X Safari has a feature open a page by entering some chars after a chromium executable. In fact, 
    /// the browser can be integrated with OS like that.
    /// </summary>
    public sealed class BrowserProcessApp : CefApp
    {
        /// <summary>
        /// This method is called before parsing the command line to run the browser.
        /// If you have to modify command line, override this method.
        /// CefApp.OnBeforeCommandLineProcessing Method Define
        /// </summary>
        /// <param name="processType">a main process, a render process, [in 3.2062.1734.106] I cannot understand other process type, but if string is empty, it is the main process.</param>
        /// <param name="commandLine">A command line on running the browser.</param>
        protected override void OnBeforeCommandLineProcessing(string processType, CefCommandLine commandLine)
        {
            base.OnBeforeCommandLineProcessing(processType, commandLine);


            if (processType == "" || processType == null) //a main process
            {
                try
                {
                    var flashDirPath = SELMELIO.Configuration.Cef.Instance.FlashDataDirectory;
                    commandLine.AppendSwitch("ppapi-flash-path", flashDirPath);
                    commandLine.AppendSwitch("plugin-policy", "allow");
                }
                catch (Exception)
                {
#if DEBUG
                throw;
#endif
                }
            }
        }

        protected override CefBrowserProcessHandler GetBrowserProcessHandler()
        {
            return browserProcessHandler;
        }

        private readonly BrowserProcessHandler browserProcessHandler = new BrowserProcessHandler();
    }
}
