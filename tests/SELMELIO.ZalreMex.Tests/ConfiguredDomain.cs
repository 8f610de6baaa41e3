using System;
using System.IO;

namespace SELMELIO.ZalreMex.Tests
{
    /// <summary>
    /// An application domain whose App.config sets WebServerUrl (the client reads its web base
    /// from appSettings), so jobs that ask the web server run against the local one without
    /// touching the test host's configuration.
    /// </summary>
    public sealed class ConfiguredDomain : IDisposable
    {
        private readonly AppDomain mDomain;
        private readonly string mConfigFile = Path.Combine(Path.GetTempPath(), "zm_" + Guid.NewGuid().ToString("N") + ".config");

        public ConfiguredDomain(string webServerUrl)
        {
            File.WriteAllText(mConfigFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings><add key=\"WebServerUrl\" value=\""
                + webServerUrl + "\" /></appSettings></configuration>");
            mDomain = AppDomain.CreateDomain("ZalreMexJobs", null, new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(typeof(ConfiguredDomain).Assembly.Location),
                ConfigurationFile = mConfigFile
            });
        }

        public T Create<T>() where T : MarshalByRefObject
        {
            return (T)mDomain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        public void Dispose()
        {
            AppDomain.Unload(mDomain);
            File.Delete(mConfigFile);
        }
    }
}
