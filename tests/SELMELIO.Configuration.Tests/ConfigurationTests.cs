using System;
using System.IO;
using System.Text;
using Xunit;

namespace SELMELIO.Configuration.Tests
{
    public class ConfigurationTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ConfigurationTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        [Fact]
        public void FileStoreRoundTripsAValue()
        {
            var path = Path.Combine(mDir, "Configuration.json");
            var store = new FileConfiguration();
            store.Load(path, "");
            store["WebServerUrl"] = "http://127.0.0.1:8080";

            var again = new FileConfiguration();
            again.Load(path, "");
            Assert.Equal("http://127.0.0.1:8080", again["WebServerUrl"]);
            Assert.Equal("fallback", again.GetValueOrDefault("missing", "fallback"));
            Assert.Throws<Exception>(() => again["missing"]);
        }

        [Fact]
        public void SqliteStoreRoundTripsAValueEncrypted()
        {
            var path = Path.Combine(mDir, "Configuration.cfg");
            using (var store = new SqliteConfiguration())
            {
                store.Load(path, "zuiNB+");
                Assert.True(store.AddOrUpdateValue("Port", "8080"));
                store["Port"] = "9090";
                store["Host"] = "127.0.0.1";
                store.Remove("Host");
            }
            Assert.DoesNotContain("Port", Encoding.ASCII.GetString(File.ReadAllBytes(path)));

            using (var again = new SqliteConfiguration())
            {
                again.Load(path, "zuiNB+");
                // The key column is NOCASE, so "port" finds "Port".
                Assert.Equal("9090", again["port"]);
                Assert.False(again.Contains("Host"));
                Assert.Single(again.AllSettings);
                again.Reload();
                Assert.Equal("9090", again.GetValueOrDefault("Port"));
            }
        }

        [Fact]
        public void SqliteStoreListsItsSettingsBeforeLoad()
        {
            // Without Load the store opens Configuration.cfg in the working folder.
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = mDir;
            try
            {
                using (var store = new SqliteConfiguration())
                {
                    Assert.Empty(store.AllSettings);
                }
                using (var store = new SqliteConfiguration())
                {
                    store.Reload();
                }
                new SqliteConfiguration().Dispose();
                Assert.True(File.Exists(Path.Combine(mDir, "Configuration.cfg")));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void SqliteStoreRefusesAWrongPassword()
        {
            var path = Path.Combine(mDir, "Configuration.cfg");
            using (var store = new SqliteConfiguration())
            {
                store.Load(path, "zuiNB+");
                store["Port"] = "8080";
            }
            Assert.ThrowsAny<Exception>(() => new SqliteConfiguration().Load(path, "wrong"));
        }
    }
}
