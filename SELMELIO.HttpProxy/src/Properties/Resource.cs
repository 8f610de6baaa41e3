using System.IO;

namespace SELMELIO.HttpProxy.Properties
{
    /// <summary>
    /// 程序集资源
    /// </summary>
    static class Resource
    {
        public static string AppName
        {
            get { return "SELMELIO.HttpProxy"; }
        }

        /// <summary>
        /// MIME类型表，每行: 类型 扩展名...
        /// </summary>
        public static string mime
        {
            get
            {
                // The name must match the embedded resource exactly. If it is missing, the stream
                // is null and StreamReader throws.
                using (var reader = new StreamReader(typeof(Resource).Assembly.GetManifestResourceStream("SELMELIO.HttpProxy.Properties.mime.types")))
                {
                    // Read again on every access; the text is not kept.
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
