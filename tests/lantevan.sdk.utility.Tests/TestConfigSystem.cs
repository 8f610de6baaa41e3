using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Internal;
using System.Linq;
using System.Reflection;

namespace lantevan.sdk.utility.Tests
{
    /// <summary>
    /// Answers appSettings with the given values, and every other section as before.
    /// </summary>
    public class TestConfigSystem : IInternalConfigSystem
    {
        private readonly IInternalConfigSystem mInner;
        private readonly NameValueCollection mSettings;

        private TestConfigSystem(IInternalConfigSystem inner, NameValueCollection settings)
        {
            mInner = inner;
            mSettings = settings;
        }

        public static void Install(NameValueCollection settings)
        {
            // Reading AppSettings first makes ConfigurationManager load its config system, so the
            // field read below is set.
            var loaded = ConfigurationManager.AppSettings;
            // The private static field is found by its type, not its name.
            var field = typeof(ConfigurationManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                .First(f => typeof(IInternalConfigSystem).IsAssignableFrom(f.FieldType));
            var inner = (IInternalConfigSystem)field.GetValue(null);
            // Every LocalServer fixture calls Install; later calls return here so the wrapper is
            // never wrapped again.
            if (inner is TestConfigSystem)
                return;
            // Keys from the loaded app.config are kept unless the given settings override them.
            foreach (string key in loaded.AllKeys.Where(k => settings[k] == null))
                settings[key] = loaded[key];
            field.SetValue(null, new TestConfigSystem(inner, settings));
        }

        public object GetSection(string configKey)
        {
            return configKey == "appSettings" ? mSettings : mInner.GetSection(configKey);
        }

        public void RefreshConfig(string sectionName)
        {
            mInner.RefreshConfig(sectionName);
        }

        public bool SupportsUserConfig => mInner.SupportsUserConfig;
    }
}
