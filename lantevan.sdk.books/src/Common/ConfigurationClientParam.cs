using System;
using System.Configuration;

namespace lantevan.sdk.books.Common
{
    /// <summary>
    /// The book API's settings (appSettings of the host).
    /// </summary>
    public static class ConfigurationClientParam
    {
        /// <summary>
        /// The book API (entitlements, file links, book details), ending with "/" (BookApiUrl).
        /// </summary>
        public static string ApiUrl = ConfigurationManager.AppSettings["BookApiUrl"];

        /// <summary>
        /// The resource server the books' pictures and picture lists come from (BookResourceUrl).
        /// </summary>
        public static string ServiceResourceApiUrl = ConfigurationManager.AppSettings["BookResourceUrl"];

        /// <summary>
        /// The server of free book pages (FreeBookUrl).
        /// </summary>
        public static string FreeBookUrl = ConfigurationManager.AppSettings["FreeBookUrl"];

        /// <summary>
        /// The oldest book data version the client reads (appMinDataVersion).
        /// </summary>
        public static string appMinDataVersion = ConfigurationManager.AppSettings["appMinDataVersion"];

        /// <summary>
        /// The version of the book API asked for (BookApiVersion).
        /// </summary>
        public static string ApiVersion = ConfigurationManager.AppSettings["BookApiVersion"];

        /// <summary>
        /// The AES key and IV of the books' encrypted files (Base64: BookContentKey, BookContentIv);
        /// null when unset, so nothing is decrypted.
        /// </summary>
        public static byte[] ContentKey = FromBase64(ConfigurationManager.AppSettings["BookContentKey"]);

        public static byte[] ContentIv = FromBase64(ConfigurationManager.AppSettings["BookContentIv"]);

        private static byte[] FromBase64(string value)
        {
            return string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value);
        }
    }
}
