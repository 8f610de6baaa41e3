using System.Configuration;

namespace lantevan.sdk.app
{
    /// <summary>
    /// Settings of the reader SDK, read from the program's appSettings; a host or a test may set
    /// them before the first download.
    /// </summary>
    public static class SdkConst
    {
        /// <summary>
        /// The SDK server that textbook files and activations go to (appSettings "UrlSdk").
        /// </summary>
        public static string UrlSdk { get; set; } = ConfigurationManager.AppSettings["UrlSdk"] ?? string.Empty;

        /// <summary>
        /// The activation service below UrlSdk: a POST of bookId and code answers an
        /// ActiveRootObject.
        /// </summary>
        public const string ACTIVE_TEXTBOOK_PATH = "/textbook/active";
    }
}
