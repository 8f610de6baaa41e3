/*
 * Wraps log4net in one shared instance that is created lazily, configures logging on first use and
 * then writes through one named logger. Construction runs LoggerConfigure, which picks a config
 * file, configures log4net, and then, under a lock, registers the new object as the shared
 * instance, sets up the logger and starts a background sweep of old rolled log files. The config
 * file is the assembly folder's log4net.config, written from an embedded resource if it is absent,
 * unless an OnReadConfig handler offers another existing path. The static helpers and
 * DeleteExpiredLogFiles reach log4net through that shared instance.
 */
using log4net;
using log4net.Config;
using log4net.Core;
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace SELMELIO.Logs
{
    public class LogHelper
    {
        /// <summary>
        /// Stays null until SetLogger runs in LoggerConfigure, so each logging method checks it and
        /// drops messages sent before setup.
        /// </summary>
        private ILog _log = null;

        /// <summary>
        /// Static so GetLogBaseDir can return it. It holds the assembly folder once the first
        /// instance is set up, and is null before that.
        /// </summary>
        private static string baseLogDir = null;

        /// <summary>
        /// Needs the ability to specify configuration file location
        /// </summary>
        private string _logConfig = null;

        /// <summary>
        /// Raised during construction, so a handler only takes effect if it is subscribed before
        /// Instance is first read.
        /// </summary>
        public static event EventHandler<LogSettingEventArgs> OnReadConfig;

        private static LogHelper _uniqueInstance = null;
        private static readonly object _lock = new object();

        private LogHelper()
        {
            LoggerConfigure();
        }

        public static LogHelper Instance
        {
            get
            {
                // The check is made without the lock. The constructor stores itself in
                // _uniqueInstance inside LoggerConfigure, so the result of new is not kept here.
                // If two threads race, only the first object to take the lock becomes the
                // instance.
                if (_uniqueInstance == null)
                {
                    new LogHelper();
                }
                return _uniqueInstance;
            }
            private set { }
        }

        /// <summary>
        /// Works on the threshold of the whole logger repository, so it affects every logger in it,
        /// not only this one. It needs _log to be set.
        /// </summary>
        public log4net.Core.Level LogLevel
        {
            set
            {
                SetLogLevel(value);
            }

            get
            {
                return GetLogLevel();
            }
        }

        public string LogDir
        {
            get;
            private set;
        }

        private void LoggerConfigure()
        {
            try
            {
                string applocation = Assembly.GetExecutingAssembly().Location;
                string baseDir = Directory.GetParent(applocation).FullName;
                string configPath = baseDir + "/log4net.config";
                // An existing file is left alone, so edits to the config on disk survive restarts.
                if (!File.Exists(configPath))
                {
                    WriteResourceToFile("SELMELIO.Logs.log4net.config", configPath);
                }
                if (OnReadConfig != null)
                {
                    LogSettingEventArgs e = new LogSettingEventArgs();
                    OnReadConfig(this, e);
                    // A path that is empty or does not exist is ignored, and the default config
                    // stays in use.
                    if (!string.IsNullOrEmpty(e.ConfigPath) && File.Exists(e.ConfigPath))
                    {
                        configPath = e.ConfigPath;
                    }
                }

                // The shipped config writes its files under Log/ of this folder, LogDir.
                GlobalContext.Properties["LogDir"] = baseDir;
                XmlConfigurator.Configure(new FileInfo(configPath));
            }
            catch (Exception ex)
            {
                // Failures are only reported to stderr. The second block still runs, so an
                // instance exists even when configuration failed.
                TextWriter errorWriter = Console.Error;
                errorWriter.WriteLine("LoggerConfigure Exception:" + ex.Message);
            }

            try
            {
                lock (_lock)
                {
                    if (_uniqueInstance == null)
                    {
                        // Set first inside the lock, so the object stays the instance even if a
                        // later step here throws.
                        _uniqueInstance = this;

                        // create a dummy log
                        string applocation = Assembly.GetExecutingAssembly().Location;
                        string baseDir = Directory.GetParent(applocation).FullName;
                        // Changes the working directory for the whole process, so relative paths
                        // used afterwards resolve against the assembly folder.
                        Environment.CurrentDirectory = baseDir;
                        baseLogDir = LogDir = baseDir;
                        SetLogger("logger");
                        _log.Info("---- LogHelper Inited ----");

                        // new asynchronous thread to delete expired log file
                        Thread deleteTask = new Thread(new ThreadStart(delegate(){
                            DeleteExpiredLogFiles();
                        }));
                        // A background thread does not keep the process alive at exit.
                        deleteTask.IsBackground = true;
                        deleteTask.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                TextWriter errorWriter = Console.Error;
                errorWriter.WriteLine("LoggerConfigure Exception:" + ex.Message);
            }
        }

        public void SetLogger(string loggerName)
        {
            // Replaces the logger used by every instance logging method. Loggers are looked up in
            // the repository of the executing assembly.
            _log = LogManager.GetLogger(Assembly.GetExecutingAssembly(), loggerName);
        }

        public void Fatal(string message)
        {
            if (_log != null)
                _log.Fatal(message);
        }

        public void Error(Exception ex)
        {
            if (_log != null)
                _log.Error(ex.Message, ex);
        }

        public void Error(string message)
        {
            if (_log != null)
                _log.Error(message);
        }

        public void Warn(string message)
        {
            if (_log != null)
                _log.Warn(message);
        }

        public void Info(string message)
        {
            if (_log != null)
                _log.Info(message);
        }

        public void Debug(string message)
        {
            if (_log != null)
                _log.Debug(message);
        }

        /// <summary>
        /// The usage-tracking ("buried point") switch of the SDK windows.
        /// </summary>
        public static BuriedPoint BuriedPointObj { get; } = new BuriedPoint();

        /// <summary>
        /// A tracked error or warning event: written to the log with its key and level.
        /// </summary>
        public static void TrackError(string eventKey, string data, Enum level)
        {
            // With eventKey "login", data "ok" and a level that prints as High, the line is
            // "[track High] login ok", logged at Warn level.
            Instance.Warn(string.Format("[track {0}] {1} {2}", level, eventKey, data));
        }

        /// <summary>
        /// A tracked event: written to the log with its level.
        /// </summary>
        public static void TrackEvents(string data, Enum level)
        {
            Instance.Info(string.Format("[track {0}] {1}", level, data));
        }

        public static void WriteError(string source, Exception ex)
        {
            // Concatenation uses the exception's ToString, so the type, message and stack trace
            // are all logged at Error level.
            Instance.Error(source + ": " + ex);
        }

        public static void DeleteExpiredLogFilesAsync()
        {
            Thread deleteTask = new Thread(DeleteExpiredLogFiles);
            deleteTask.IsBackground = true;
            deleteTask.Start();
        }

        /// <summary>
        /// delete expired log files of local file system
        /// </summary>
        public static void DeleteExpiredLogFiles()
        {
            // Reads _uniqueInstance, so it must run after the shared instance exists. Errors are
            // logged through the same logger.
            log4net.Repository.ILoggerRepository repository = _uniqueInstance._log.Logger.Repository;
            log4net.Appender.IAppender[] appenders = repository.GetAppenders();
            foreach (log4net.Appender.IAppender appender in appenders)
            {
                if (appender is ExpireRollingFileAppender)
                {
                    ExpireRollingFileAppender rollingFileAppender = appender as ExpireRollingFileAppender;
                    string file = rollingFileAppender.File;
                    int maxSizeRollbackFiles = rollingFileAppender.MaxSizeRollBackups;
                    int expireDuration = rollingFileAppender.ExpireDuration;
                    string directory = Path.GetDirectoryName(file);
                    string baseFileName = Path.GetFileName(file);
                    // delete file of local file system by rolling file size and expire duration
                    if (Directory.Exists(directory))
                    {
                        // Rolled files are named like app.log.1 and app.log.2, so they are matched
                        // by the base name plus a dot.
                        string[] files = Directory.GetFiles(directory, baseFileName + ".*");
                        DateTime now = DateTime.Now;
                        foreach (string fileName in files)
                        {
                            FileInfo fileInfo = new FileInfo(fileName);
                            // file extension is the number of file rolling
                            if (fileInfo.Extension.Length >= 1)
                            {
                                bool isDigit = true;
                                for (int i = 1; i < fileInfo.Extension.Length; i++)
                                {
                                    if (fileInfo.Extension[i] < '0' || fileInfo.Extension[i] > '9')
                                    {
                                        isDigit = false;
                                        break;
                                    }
                                }
                                if (isDigit)
                                {
                                    int rollNum = int.Parse(fileInfo.Extension.Substring(1));
                                    // delete old file of local file system
                                    if (rollNum > maxSizeRollbackFiles)
                                    {
                                        try
                                        {
                                            File.Delete(fileInfo.FullName);
                                        }
                                        catch (Exception deleteException)
                                        {
                                            _uniqueInstance._log.ErrorFormat("Delete local log file {0} failed {1}",
                                                fileInfo.FullName, deleteException.ToString());
                                        }
                                    }
                                    // delete expire file of local file system
                                    else if (fileInfo.CreationTime.AddDays(rollingFileAppender.ExpireDuration) < now)
                                    {
                                        try
                                        {
                                            File.Delete(fileInfo.FullName);
                                        }
                                        catch (Exception deleteException)
                                        {
                                            _uniqueInstance._log.ErrorFormat("Delete local log file {0} failed {1}",
                                                fileInfo.FullName, deleteException.ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public string GetLogBaseDir()
        {
            // Returns null until the shared instance has been built.
            return baseLogDir;
        }

        private string MapPath(string path)
        {
            // A rooted path is returned unchanged. A relative path such as logs/a.txt becomes the
            // assembly folder plus "/logs/a.txt".
            if (System.IO.Path.IsPathRooted(path))
            {
                return path;
            }
            else
            {
                string applocation = Assembly.GetExecutingAssembly().Location;
                string baseDir = Directory.GetParent(applocation).FullName;
                string combineDir = string.Concat(baseDir, "/", path);
                return combineDir;
            }
        }

        private void WriteResourceToFile(string resourceName, string fileName)
        {
            // Called only when the target does not exist, so OpenWrite creates a new file rather
            // than overwriting one.
            System.IO.FileStream outStream = System.IO.File.OpenWrite(fileName);
            System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream inStream = a.GetManifestResourceStream(resourceName);

            byte[] buffer = new byte[1024];

            int read;
            // Copies in 1024-byte chunks until Read returns 0 at the end of the resource stream.
            while ((read = inStream.Read(buffer, 0, 1024)) > 0)
            {
                outStream.Write(buffer, 0, read);
            }

            outStream.Flush();
            outStream.Close();

            inStream.Close();
        }

        private log4net.Core.Level GetLogLevel()
        {
            log4net.Repository.ILoggerRepository repository = _log.Logger.Repository;
            // The repository threshold filters events for every logger in the repository.
            return repository.Threshold;
        }

        private void SetLogLevel(log4net.Core.Level level)
        {
            log4net.Repository.ILoggerRepository repository = _log.Logger.Repository;
            repository.Threshold = level;
        }
    }

    public class LogSettingEventArgs : EventArgs
    {
        /// <summary>
        /// Filled in by OnReadConfig handlers. LoggerConfigure reads it after the event returns.
        /// </summary>
        public string ConfigPath { get; set; }
    }
}
