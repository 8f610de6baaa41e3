using System;
using System.Collections.Generic;
using lantevan.sdk.utility.Paramter;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The session values every request carries: the "skey" header, the user's token, and the
    /// server's time (fetched by HttpHelper.GetServerTime) with the local time it came in, so the
    /// server's current time can be worked out later.
    /// </summary>
    public static class BaseDataHelper
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        private static string mServerDateTime = "";
        private static DateTime mServerTimeReceived;

        /// <summary>
        /// The "skey" sent when a caller gives none: SecurityConst.SecurityKey.
        /// </summary>
        public static string SKEY
        {
            get { return SecurityConst.SecurityKey; }
        }

        public static string TOKEN { get; set; } = "";

        public static string SERVERDATETIME
        {
            get { return mServerDateTime; }
            set
            {
                mServerDateTime = value ?? "";
                mServerTimeReceived = DateTime.Now;
            }
        }

        /// <summary>
        /// The server's time now: the last fetched server time plus the time since; "" while
        /// none was fetched or it does not parse.
        /// </summary>
        public static string CURRENTSERVERDATETIME
        {
            get
            {
                DateTime serverTime;
                if (!DateTime.TryParse(mServerDateTime, out serverTime))
                    return "";
                return (serverTime + (DateTime.Now - mServerTimeReceived)).ToString(TimeFormat);
            }
        }

        /// <summary>
        /// The request's parameters with the extra values to sign, the token (when signed in) and
        /// the message time.
        /// </summary>
        public static Dictionary<string, string> CreateHttpTokenWriteBackParam(Dictionary<string, string> postParams, Dictionary<string, string> keyValues)
        {
            var param = new Dictionary<string, string>(postParams ?? new Dictionary<string, string>());
            if (keyValues != null)
            {
                foreach (var item in keyValues)
                    param[item.Key] = item.Value;
            }
            if (!string.IsNullOrEmpty(TOKEN))
                param[EventBackConstant.HttpHelper.TOKEN] = TOKEN;
            param[EventBackConstant.HttpHelper.MESSAGETIME] = DateTime.Now.ToString("yyyyMMddHHmmss");
            return param;
        }
    }
}
