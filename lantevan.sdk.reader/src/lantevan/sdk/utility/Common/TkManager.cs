/*
 * Signs request URLs and holds key material. AppendTokenInfo builds a string from a fresh appId,
 * the secret key and optional parameters, hashes it with GetMD5, and appends the resulting sign
 * and the appId to the URL; the secret itself never appears in the URL. GetCurrentTimeTicks
 * supplies a millisecond timestamp adjusted by a server clock offset, and GetUid supplies the
 * random part of appId.
 */
using SELMELIO.Utilities.Cryptography;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Paramter;
using System.Security.Cryptography;

namespace lantevan.sdk.utility.Common {
    class TkManager {
        /// <summary>
        /// 拼接&token&timestamp&nonce 和其它参数
        /// </summary>
        /// <param name="requestUrl"></param>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        public static string AppendTokenInfo(string requestUrl,Dictionary<string,string> keyValues = null) {
            // Empty or whitespace URLs come back unchanged. keyValues enter only the signed
            // string, in dictionary enumeration order and unencoded; they are not appended to the
            // URL. A URL without ? gets ?sign=<32 hex>&appId=w..., and one that already has a
            // query gets &sign=... instead.
            if (string.IsNullOrWhiteSpace(requestUrl)) return requestUrl;

            // appId is "w" followed by 32 hex digits and the millisecond timestamp, so it differs
            // on every call and the sign changes with it.
            string appid = string.Format("w{0}{1}", GetUid(), GetCurrentTimeTicks());
            StringBuilder sb = new StringBuilder();
            sb.Append("appId=");
            sb.Append(appid);
            sb.Append("&");
            sb.Append("secretKey=");
            sb.Append(SecretKey);
            if (keyValues != null) {
                foreach (var item in keyValues) {
                    sb.Append("&").Append(item.Key).Append("=").Append(item.Value);
                }
            }
            if (requestUrl.IndexOf("?", StringComparison.InvariantCulture) < 0)
            {
                requestUrl = string.Format("{0}?sign={1}&appId={2}", requestUrl, GetMD5(sb.ToString()), appid);
            }
            else
            {
                requestUrl = string.Format("{0}&sign={1}&appId={2}", requestUrl, GetMD5(sb.ToString()),appid);
            }
            // Recomputes the hash only for the debug log; it equals the sign placed in the URL.
            LogHelper.Instance.Debug("sign:[" + GetMD5(sb.ToString()) + "]");
            return requestUrl;
        }

        /// <summary>
        /// 得到时间戳
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentTimeTicks() {
            // Milliseconds since the Unix epoch after shifting now by
            // CommonParamter.Instance.ServerTime. For example, an offset of +2 s adds 2000 to the
            // result.
            DateTime nowDate = DateTime.UtcNow;
            nowDate = nowDate.Add(CommonParamter.Instance.ServerTime);
            TimeSpan ts = new TimeSpan(nowDate.Ticks - UtcStartTicks);
            return ((long)ts.TotalMilliseconds).ToString();
        }

        /// <summary>
        /// 得到uid guid
        /// </summary>
        /// <returns></returns>
        public static string GetUid() {
            // Format N gives 32 lowercase hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// md5
        /// </summary>
        /// <param name="oriStr"></param>
        /// <returns></returns>
        public static string GetMD5(string oriStr) {
            // Returns the lowercase hex of the MD5 over the UTF-8 bytes, always 32 characters.
            // Failures are rethrown as a plain Exception carrying only the original message.
            try {
                StringBuilder sb = new StringBuilder();
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(oriStr));
                md5.Clear();
                for (int i = 0; i < bytes.Length; i++) {
                    sb.Append(bytes[i].ToString("x2"));
                }
                bytes = null;
                return sb.ToString();
            } catch (Exception ex) {
                throw new Exception("GetMD5Hash() fail,error:" + ex.Message);
            }
        }
        /// <summary>
        /// Ticks of the Unix epoch, subtracted from the adjusted UTC time.
        /// </summary>
        private static readonly long UtcStartTicks = new DateTime(1970, 1, 1, 0, 0, 0).Ticks;
        //公钥KEY
        internal static readonly string SecretKey = "YOUR_SECRET_KEY";
        //公钥
        internal static readonly string PUBLICKEY = "-----BEGIN PUBLIC KEY-----"
                                                     + "\nMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDlKNohrEhgCHoEQIqGnN7LQynkB5Ty"
                                                     + "jE4dp+72AhN0zHaSrfSjzkdXFh56LqopMAbHnK9uS6mPXongawAFmgfGzyvRwkm5Da1j"
                                                     + "agtNhf8BU2516GC7lncu74xUPAHmwFDVh/XNQaTU0hZpl9e4sh/Ux24o3i3ueD4JEszR"
                                                     + "owqYbQIDAQAB"
                                                     + "\n-----END PUBLIC KEY-----";

        /// <summary>
        /// Constructed once, at type initialisation, from PUBLICKEY.
        /// </summary>
        internal static SELMELIO.Utilities.Cryptography.RSA rSA = new SELMELIO.Utilities.Cryptography.RSA(PUBLICKEY, true);
    }
}
