using System;
using System.Linq;

namespace lantevan.sdk.utility.Common
{
    public static class Programs
    {
        /// <summary>
        /// The version of the loaded assembly with this name; "" when none is loaded.
        /// </summary>
        public static string Version(string assemblyName)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => string.Equals(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase));
            return assembly == null ? "" : assembly.GetName().Version.ToString();
        }
    }
}
