using System;
using System.IO;

namespace lantevan.sdk.journal.Common
{
    /// <summary>
    /// 期刊本地路径
    /// </summary>
    public static class Io
    {
        public static class LocalPath
        {
            /// <summary>
            /// The cache of plain journal JSON files, "&lt;id&gt;\&lt;name&gt;" below it; ends with a separator.
            /// </summary>
            public static string jsonCacheDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "JsonCache") + Path.DirectorySeparatorChar;

            /// <summary>
            /// The encrypted journal JSON files, "&lt;folder&gt;\&lt;id&gt;\&lt;name&gt;" below it; ends with a separator.
            /// </summary>
            public static string jsonBackDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Json") + Path.DirectorySeparatorChar;
        }
    }
}
