using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Calls of the web API by path (relative to ConfigHelper.WebServerUrl), signed as HttpHelper
    /// signs them, with retries.
    /// </summary>
    public static class WebRequestHelper
    {
        /// <summary>The reply code of a call that succeeded.</summary>
        public const string SuccessCode = "110";

        private static string Url(string interInfo)
        {
            if (interInfo.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || interInfo.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return interInfo;
            }
            var root = ConfigHelper.WebServerUrl ?? string.Empty;
            return root.TrimEnd('/') + "/" + interInfo.TrimStart('/');
        }

        /// <summary>GETs a path; the reply text, or empty after <paramref name="retry"/> more failed tries.</summary>
        public static string HttpGetRequest(string interInfo, int timeout = 30000, int retry = 0, bool writeLog = true)
        {
            if (string.IsNullOrEmpty(interInfo))
            {
                return string.Empty;
            }
            for (int i = 0; ; i++)
            {
                try
                {
                    var result = HttpHelper.HttpGet(Url(interInfo), timeout, writeLog);
                    if (!string.IsNullOrEmpty(result) || i >= retry)
                    {
                        return result ?? string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error($"HttpGetRequest [{interInfo}]: {ex.Message}");
                    if (i >= retry)
                    {
                        return string.Empty;
                    }
                }
            }
        }

        /// <summary>POSTs form fields to a path; the reply text, or empty after <paramref name="retry"/> more failed tries.</summary>
        public static string HttpPostRequest(string interInfo, Dictionary<string, string> parameters, int timeout = 300000, int retry = 0, bool writeLog = true, bool waitResponse = true)
        {
            if (string.IsNullOrEmpty(interInfo))
            {
                return string.Empty;
            }
            for (int i = 0; ; i++)
            {
                try
                {
                    var result = HttpHelper.HttpPost(Url(interInfo), parameters, timeout, string.Empty, waitResponse);
                    if (!string.IsNullOrEmpty(result) || i >= retry || !waitResponse)
                    {
                        return result ?? string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    if (writeLog)
                    {
                        LogHelper.Instance.Error($"HttpPostRequest [{interInfo}]: {ex.Message}");
                    }
                    if (i >= retry)
                    {
                        return string.Empty;
                    }
                }
            }
        }

        /// <summary>GETs a path that changes data; true when the reply's result code is 110.</summary>
        public static bool WebSubmitDataRequest(string interInfo)
        {
            var reply = HttpGetRequest(interInfo);
            return IsSuccess(reply);
        }

        /// <summary>Whether a reply's _APP_RESULT_OPT_CODE is 110.</summary>
        public static bool IsSuccess(string reply)
        {
            if (string.IsNullOrWhiteSpace(reply))
            {
                return false;
            }
            try
            {
                return JObject.Parse(reply)["_APP_RESULT_OPT_CODE"]?.ToString() == SuccessCode;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
