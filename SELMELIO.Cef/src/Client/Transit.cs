using System.IO;

namespace SELMELIO.Cef.Client
{
    /// <summary>
    /// 中转目录: where extension packages are unpacked for the browser to open.
    /// </summary>
    public static class Transit
    {
        /// <summary>
        /// The root of the unpacked packages, %TEMP%\SELMELIO\Transit.
        /// </summary>
        public static string GetTransitTempRootPath()
        {
            return Path.Combine(Path.GetTempPath(), "SELMELIO", "Transit");
        }
    }
}
