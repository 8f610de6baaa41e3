using System;
using System.Configuration;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The client's product, servers and account channel. The servers and the channel come from
    /// the appSettings of the program (WebServerUrl; AppKey, DefaultAppKey, ChannelName,
    /// IsEditable, IsShowVisitor, AuthoriseType), where the channel picker writes them back.
    /// </summary>
    public static class AppConstants
    {
        /// <summary>The product id of the teacher's textbook client.</summary>
        public const string PRODUCT_ID = "161";

        /// <summary>The account server (login, captcha, SMS, profile), ending with '/'.</summary>
        public static string SERVER_PERSONAL_HOST { get; set; } = Url("WebServerUrl");

        /// <summary>The server of the web pages (my data), ending with '/'.</summary>
        public static string SERVER_URL_NO_SAAS { get; set; } = Url("WebServerUrl");

        /// <summary>The channel (client id) the user picked.</summary>
        public static string CLIENT_ID = Setting("AppKey");

        /// <summary>The default public channel, the one a phone login uses.</summary>
        public static string CLIENT_ID_Default = Setting("DefaultAppKey");

        public static string ChannelName = Setting("ChannelName");

        /// <summary>Whether the channel's users may edit their account (bind a phone, recover the password).</summary>
        public static bool IsEditable = IsTrue("IsEditable");

        public static bool IsShowVisitor = IsTrue("IsShowVisitor");

        /// <summary>The channel's authorisation type; "1" authorises by section.</summary>
        public static string AuthoriseType = Setting("AuthoriseType");

        public static bool IsSectionAuthorise = AuthoriseType == "1";

        /// <summary>The SDK server below the host; TALMETIA's start puts its host setting in front.</summary>
        public static string SERVER_URL = string.Empty;

        /// <summary>The login server below the host; TALMETIA's start puts its host setting in front.</summary>
        public static string LOGIN_URL = string.Empty;

        /// <summary>The textbook portal's application id and secret (appSettings appId, appSecret).</summary>
        public static string APP_ID = Setting("appId");

        public static string App_Secret = Setting("appSecret");

        private static string Setting(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? string.Empty;
        }

        private static bool IsTrue(string key)
        {
            return string.Equals(Setting(key), "true", StringComparison.OrdinalIgnoreCase);
        }

        private static string Url(string key)
        {
            var url = Setting(key);
            return url.Length == 0 || url.EndsWith("/") ? url : url + "/";
        }
    }
}
