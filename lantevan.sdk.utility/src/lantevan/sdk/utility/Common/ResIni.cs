using System;
using System.IO;

namespace lantevan.sdk.utility.Common
{
    /// <summary>
    /// The resource settings file res.ini beside the program ([section] and key=value lines).
    /// </summary>
    public class ResIni
    {
        public static readonly ResIni classInfo = new ResIni(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "res.ini"));

        private readonly string mPath;

        public ResIni(string path)
        {
            mPath = path;
        }

        /// <summary>
        /// The value of key in section; "" when the file, section or key is missing.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(mPath))
                return "";
            string current = null;
            foreach (string raw in File.ReadAllLines(mPath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(eq + 1).Trim();
            }
            return "";
        }
    }
}
