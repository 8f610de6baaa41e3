using System.Configuration;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The web API's paths (relative to ConfigHelper.WebServerUrl) and the review server.
    /// </summary>
    public static class WebApiConstants
    {
        /// <summary>The scheme put before a device's host; a program's start may set it (TALMETIA's httpMode).</summary>
        public static string HTTPMODE = "http://";

        public const string LIST_RESOURCE_URL = "resuser/list.json";
        public const string SAVE_RESOURCE_URL = "resuser/save.json";
        public const string DELETE_RESOURCE_URL = "resuser/remove.json";
        public const string COPY_RESOURCE_URL = "resuser/copy.json";
        public const string SAVE_TEXTBOOK_URL = "textbook/save.json";
        public const string VIEW_RES_ONLINE = "resource/view.json";
        public const string VIEW_RES_AV_ONLINE = "resource/viewAv.json";

        /// <summary>The Chinese-character card page.</summary>
        public static string CHINESE_CHAR_CARD_URL => ConfigHelper.WebServerUrl + "h5/charcard/index.html";

        /// <summary>The commentary page of embedded resources.</summary>
        public static string COMMENTARY_H5_URL => ConfigHelper.WebServerUrl + "h5/commentary/index.html";

        /// <summary>The content-review server (appSettings AuditHost; the web API when unset), ending with '/'.</summary>
        public static string AuditHost
        {
            get
            {
                var host = ConfigurationManager.AppSettings["AuditHost"];
                host = string.IsNullOrEmpty(host) ? ConfigHelper.WebServerUrl : host;
                return string.IsNullOrEmpty(host) || host.EndsWith("/") ? host : host + "/";
            }
        }

        public const string AUDIT_TEXTBOOK_OVERVIEW = "audit/textbook/overview.json";
        public const string GET_TEXTBOOK_SIDEBAR_AUDIT_STATE = "audit/textbook/sidebarState.json";
        public const string REVIEW_ALL_PAGE_PASS = "audit/textbook/allPagePass.json";
        public const string SubAuditResult = "audit/result/submit.json";
        public const string SubQuestionUrl = "audit/question/submit.json";

        /// <summary>The review state of the resources on a textbook's pages (review server).</summary>
        public const string AUDIT_TEXTBOOK_PAGE_RES = "audit/textbook/pageRes.json";

        /// <summary>User feedback (text and the pictures' cloud paths) from the reader; the path is ours.</summary>
        public const string FEEDBACK_SAVE_URL = "feedback/save.json";
    }
}
