using System;

namespace SELMELIO.Windows.BaseConstants
{
    /// <summary>
    /// Values the windows share with their host.
    /// </summary>
    public static class BaseConstant
    {
        /// <summary>
        /// The program folder; book data lives under its Data folder (Data\AESENC when encrypted).
        /// </summary>
        public static string SdkDirectory = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Set by the host when the server has refused the user's token.
        /// </summary>
        public static bool IsTokenInvalid { get; set; }
    }
}
