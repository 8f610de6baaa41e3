// Stand-in for Xilium.CefGlue (the .NET binding of the Chromium Embedded Framework, not served by
// any registry here): a plain stand-in with no browser engine. The runtime keeps its settings and
// runs posted tasks on the thread pool; the application and process handlers are the base classes
// the project's code derives from.
using System;
using System.Threading;

namespace Xilium.CefGlue
{
    public enum CefLogSeverity
    {
        Default = 0,
        Verbose = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Disable = 99,
    }

    public enum CefThreadId
    {
        UI,
        FileBackground,
        File = FileBackground,
        FileUserVisible,
        FileUserBlocking,
        ProcessLauncher,
        IO,
        Renderer,
    }

    public enum CefProcessId
    {
        Browser,
        Renderer,
    }

    public struct CefColor
    {
        public CefColor(byte alpha, byte red, byte green, byte blue)
        {
            A = alpha;
            R = red;
            G = green;
            B = blue;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
    }

    public sealed class CefMainArgs
    {
        public CefMainArgs(string[] args)
        {
            Args = args;
        }

        public string[] Args { get; }
    }

    public sealed class CefSettings
    {
        public bool SingleProcess { get; set; }
        public bool NoSandbox { get; set; }
        public bool MultiThreadedMessageLoop { get; set; }
        public string CachePath { get; set; }
        public string UserDataPath { get; set; }
        public bool PersistSessionCookies { get; set; }
        public string LogFile { get; set; }
        public CefLogSeverity LogSeverity { get; set; }
        public string ResourcesDirPath { get; set; }
        public string LocalesDirPath { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public CefColor BackgroundColor { get; set; }
    }

    public sealed class CefRuntimeException : Exception
    {
        public CefRuntimeException(string message) : base(message) { }
    }

    public sealed class CefCommandLine
    {
        private readonly System.Collections.Generic.Dictionary<string, string> _switches =
            new System.Collections.Generic.Dictionary<string, string>();

        public void AppendSwitch(string name)
        {
            _switches[name] = null;
        }

        public void AppendSwitch(string name, string value)
        {
            _switches[name] = value;
        }

        public string GetSwitchValue(string name)
        {
            string value;
            return _switches.TryGetValue(name, out value) ? value : null;
        }
    }

    public abstract class CefTask
    {
        protected abstract void Execute();

        internal void Run()
        {
            Execute();
        }
    }

    public abstract class CefApp
    {
        protected virtual void OnBeforeCommandLineProcessing(string processType, CefCommandLine commandLine) { }

        protected virtual CefBrowserProcessHandler GetBrowserProcessHandler()
        {
            return null;
        }

        protected virtual CefRenderProcessHandler GetRenderProcessHandler()
        {
            return null;
        }

        internal void BeforeCommandLineProcessing(string processType, CefCommandLine commandLine)
        {
            OnBeforeCommandLineProcessing(processType, commandLine);
        }

        internal CefBrowserProcessHandler BrowserProcessHandler
        {
            get { return GetBrowserProcessHandler(); }
        }

        internal CefRenderProcessHandler RenderProcessHandler
        {
            get { return GetRenderProcessHandler(); }
        }
    }

    public abstract class CefBrowserProcessHandler
    {
        protected virtual void OnRenderProcessThreadCreated(CefListValue extraInfo) { }
    }

    public abstract class CefRenderProcessHandler
    {
        protected virtual void OnRenderThreadCreated(CefListValue extraInfo) { }

        protected virtual void OnWebKitInitialized() { }

        protected virtual void OnBrowserCreated(CefBrowser browser, CefDictionaryValue extraInfo) { }

        protected virtual void OnContextCreated(CefBrowser browser, CefFrame frame, CefV8Context context) { }

        protected virtual void OnContextReleased(CefBrowser browser, CefFrame frame, CefV8Context context) { }

        protected virtual bool OnProcessMessageReceived(CefBrowser browser, CefFrame frame, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }
    }

    /// <summary>
    /// Without the native library no browser process starts: Initialize keeps the settings and the
    /// application, reads the application's command-line tweaks, and posted tasks run on the pool.
    /// </summary>
    public static class CefRuntime
    {
        public static bool IsInitialized { get; private set; }
        public static CefSettings Settings { get; private set; }
        public static CefCommandLine CommandLine { get; private set; }

        /// <summary>
        /// Load does nothing here. CefGlue's Load loads the native CEF library and fails when the
        /// library is absent.
        /// </summary>
        public static void Load() { }

        public static int ExecuteProcess(CefMainArgs args, CefApp application)
        {
            return -1;
        }

        public static bool Initialize(CefMainArgs args, CefSettings settings, CefApp application)
        {
            return Initialize(args, settings, application, IntPtr.Zero);
        }

        public static bool Initialize(CefMainArgs args, CefSettings settings, CefApp application, IntPtr windowsSandboxInfo)
        {
            if (IsInitialized)
            {
                throw new CefRuntimeException("CEF runtime is already initialized.");
            }
            Settings = settings;
            CommandLine = new CefCommandLine();
            if (application != null)
            {
                application.BeforeCommandLineProcessing("", CommandLine);
            }
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }

        /// <summary>
        /// threadId is ignored here: every task runs on a thread-pool thread. CEF runs it on the
        /// named thread. The result here is always true.
        /// </summary>
        public static bool PostTask(CefThreadId threadId, CefTask task)
        {
            ThreadPool.QueueUserWorkItem(_ => task.Run());
            return true;
        }
    }
}
