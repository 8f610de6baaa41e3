using System;
using System.IO;
using System.Linq;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using SELMELIO.Logs;
using Xunit;

namespace SELMELIO.Logs.Tests
{
    /// <summary>
    /// Starts the shared LogHelper once, after removing log4net.config so that the embedded
    /// default configuration has to be written out first.
    /// </summary>
    public class LogFixture
    {
        /// <summary>
        /// The config file sits beside the LogHelper assembly.
        /// </summary>
        public string ConfigPath = Path.Combine(Path.GetDirectoryName(typeof(LogHelper).Assembly.Location), "log4net.config");

        public LogFixture()
        {
            // Deleted before the first Instance access.
            File.Delete(ConfigPath);
            Assert.NotNull(LogHelper.Instance);
        }

        public ExpireRollingFileAppender Appender
        {
            // Exactly one appender of this type must be configured.
            get { return log4net.LogManager.GetRepository(typeof(LogHelper).Assembly).GetAppenders().OfType<ExpireRollingFileAppender>().Single(); }
        }
    }

    public class LogHelperTests : IClassFixture<LogFixture>
    {
        private readonly LogFixture fixture;

        public LogHelperTests(LogFixture fixture)
        {
            this.fixture = fixture;
        }

        private string ReadLog()
        {
            // The appender keeps the file open, so reading must share write and delete.
            using (var stream = new FileStream(fixture.Appender.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public void LogsByLevelIntoTheDatedFileOfTheWrittenDefaultConfig()
        {
            Assert.Contains("ExpireRollingFileAppender", File.ReadAllText(fixture.ConfigPath));
            // One file per day, named yyyyMMdd.log, under LogDir's "Log" folder.
            Assert.Equal(Path.Combine(LogHelper.Instance.LogDir, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log"), fixture.Appender.File);
            string id = Guid.NewGuid().ToString("N");

            LogHelper.Instance.Info("info " + id);
            LogHelper.Instance.Error(new InvalidOperationException("error " + id));
            // At Warn the Debug call is dropped; All is restored afterwards for the other test.
            LogHelper.Instance.LogLevel = Level.Warn;
            LogHelper.Instance.Debug("debug " + id);
            LogHelper.Instance.Warn("warn " + id);
            LogHelper.Instance.LogLevel = Level.All;

            string log = ReadLog();
            // The level is padded to five characters, hence two spaces after INFO and WARN.
            Assert.Contains("INFO  logger - info " + id, log);
            Assert.Contains("ERROR logger - error " + id, log);
            Assert.Contains("InvalidOperationException", log);
            Assert.Contains("WARN  logger - warn " + id, log);
            Assert.DoesNotContain("debug " + id, log);
        }

        [Fact]
        public void CleanUpDeletesRolledFilesByAgeAndCount()
        {
            string file = fixture.Appender.File;
            Assert.Equal(30, fixture.Appender.ExpireDuration);
            // ".1" is aged out and ".11" goes by its index although new; ".2" stays, and ".bak" is
            // not a numbered roll.
            string old = file + ".1", recent = file + ".2", tooMany = file + ".11", other = file + ".bak";
            foreach (string f in new[] { old, recent, tooMany, other })
                File.WriteAllText(f, "x");
            // Mono reports the earlier of change and write time as the creation time.
            File.SetCreationTime(old, DateTime.Now.AddDays(-31));
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-31));

            LogHelper.DeleteExpiredLogFiles();

            Assert.False(File.Exists(old));
            Assert.False(File.Exists(tooMany));
            Assert.True(File.Exists(recent));
            Assert.True(File.Exists(other));
            File.Delete(recent);
            File.Delete(other);
        }
    }

    public class DeleteEmptyFileLockTests
    {
        [Fact]
        public void ReleasingTheLockDeletesTheFileOnlyWhileItIsEmpty()
        {
            string file = Path.Combine(Path.GetTempPath(), "lock_" + Guid.NewGuid().ToString("N") + ".log");
            var appender = new FileAppender
            {
                File = file,
                Layout = new PatternLayout("%message%newline"),
                LockingModel = new DeleteEmptyFileLock()
            };
            appender.ActivateOptions();
            // Activation alone leaves no file.
            Assert.False(File.Exists(file));

            appender.DoAppend(new LoggingEvent(new LoggingEventData { Message = "kept", Level = Level.Info, TimeStampUtc = DateTime.UtcNow }));
            appender.Close();
            // With content written, closing keeps the file.
            Assert.Equal("kept" + Environment.NewLine, File.ReadAllText(file));
            File.Delete(file);
        }
    }
}
