using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using SELMELIO.DataAnalytics.Log;
using SELMELIO.DataAnalytics.Network.Model;
using SELMELIO.DataAnalytics.Platform;
using SELMELIO.DataAnalytics.Tracker;

namespace SELMELIO.DataAnalytics.Network
{
    /// <summary>
    /// Posts one piece of tracker data. The server at ServerUrl names the upload address
    /// ("endpoint") and hands out a token ("token") for the app key and device; both are kept
    /// until the server address changes or the token expires.
    /// </summary>
    class PostJob
    {
        /// <summary>
        /// Server address, endpoint, token and expiry are shared by every PostJob and are read and
        /// written only under this lock.
        /// </summary>
        private static readonly object mLockObj = new object();
        private static string mServerUrl;
        private static string mEndPoint;
        private static string mToken;
        private static DateTime mTokenExpire;

        private readonly ITrackerConfig mConfig;
        private readonly IEnvironmentProvider mEnvironmentProvider;
        private readonly string mData;

        internal PostJob(ITrackerConfig config, IEnvironmentProvider env, string data)
        {
            mConfig = config;
            mEnvironmentProvider = env;
            mData = data;
        }

        /// <summary>
        /// True when the server took the data; false on any failure, so the caller keeps it.
        /// </summary>
        internal bool Post()
        {
            // Without a server address nothing can be posted, so false keeps the data with the
            // caller.
            if (mConfig == null || string.IsNullOrEmpty(mConfig.ServerUrl))
            {
                return false;
            }
            try
            {
                string endPoint, token;
                lock (mLockObj)
                {
                    var serverUrl = mConfig.ServerUrl.TrimEnd('/');
                    // A new server address drops the cached endpoint and token so both are fetched
                    // again from it.
                    if (serverUrl != mServerUrl)
                    {
                        mServerUrl = serverUrl;
                        mEndPoint = null;
                        mToken = null;
                    }
                    // A null key goes out as an empty value; escaping keeps "&" or "=" in the key
                    // from breaking the query.
                    var appKey = Uri.EscapeDataString(mConfig.AppKey ?? string.Empty);
                    if (mEndPoint == null)
                    {
                        var reply = Send<EndPointModel>("GET", serverUrl + "/endpoint?appkey=" + appKey, null, null);
                        if (!IsOk(reply) || reply.Result == null || string.IsNullOrEmpty(reply.Result.Url))
                        {
                            return false;
                        }
                        mEndPoint = reply.Result.Url;
                    }
                    // A token is reused until it expires; an ExpiresIn of 0 or less sets the
                    // expiry to now, so the next post fetches a new token.
                    if (mToken == null || DateTime.UtcNow >= mTokenExpire)
                    {
                        var deviceId = Uri.EscapeDataString(mEnvironmentProvider.GetDeviceId() ?? string.Empty);
                        var reply = Send<TokenModel>("GET", serverUrl + "/token?appkey=" + appKey + "&device_id=" + deviceId, null, null);
                        if (!IsOk(reply) || reply.Result == null || string.IsNullOrEmpty(reply.Result.Token))
                        {
                            return false;
                        }
                        mToken = reply.Result.Token;
                        mTokenExpire = DateTime.UtcNow.AddSeconds(reply.Result.ExpiresIn);
                    }
                    // Copied under the lock so the upload runs without holding it and uses an
                    // endpoint and token from the same refresh.
                    endPoint = mEndPoint;
                    token = mToken;
                }
                // A failed upload keeps the token; it is replaced only on expiry or a change of
                // server address.
                return IsOk(Send<BaseModel>("POST", endPoint, mData, token));
            }
            catch (Exception e)
            {
                // Network and parse failures end here and count as not posted.
                LogDealer.Error("post tracker data failed", e);
                return false;
            }
        }

        private static bool IsOk(BaseModel reply)
        {
            // No error code or "0" both mean success; a null reply means failure.
            return reply != null && (string.IsNullOrEmpty(reply.ErrCode) || reply.ErrCode == "0");
        }

        private T Send<T>(string method, string url, string body, string token)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            // A timeout of 0 or less keeps the request's default.
            if (mConfig.PostTimeout > 0)
            {
                request.Timeout = mConfig.PostTimeout;
            }
            if (token != null)
            {
                request.Headers["token"] = token;
            }
            // GET calls pass a null body and send none.
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json; charset=utf-8";
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
        }
    }
}
