/*
 * Holds key strings for a pinyin service and builds the query string for one text line from a
 * fixed key, the URL-encoded line and the current user id.
 */
using SELMELIO.SelvaRa.Paramter;
using System.Linq;
using System.Text;

namespace lantevan.sdk.utility.Common
{
    class PinYinToolHelper
    {
        internal static readonly string SecretKey = "YOUR_PINYIN_SECRET_KEY";

        /// <summary>
        /// PEM-formatted public key: the base64 body sits between the header and footer lines,
        /// separated by embedded newline characters.
        /// </summary>
        internal static readonly string PUBLICKEY = "-----BEGIN PUBLIC KEY-----\nMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA0dzEjH/" +
                                                                "+9LMhhbiHvtkyYzzY6UC+xYlABbKWY/1lRg3igl1sbce4JbH/AbIBPOhP5P3zC5" +
                                                                "EgFDJ+bzm8ofJGFclRg7KaQJIxmP6oY32nP7VGuXMxNpWwwzsKrylJwai3H9ZwO" +
                                                                "JtSxSbAUsOsunm9z2cpnJi7XToQ7s+CvLyscvSkG5FmUrOuS44X63xPIj6dDIJt" +
                                                                "5P5TVcBv+frDxPQkyEs1hhKn98ynQCc871o38KUcbk80r1X3Dn2rA5AJLcqNg7z" +
                                                                "wbhCat81jdJ03XsV8FJkpsJ4lE9iuGTvBcMREzkguPwVU5sGAnZtxmAjX9SH+Zj" +
                                                                "KygzgT0l5NLUqJk8uT/wIDAQAB\n-----END PUBLIC KEY-----";

        internal static readonly string PinYinToolSecurityKey = "YOUR_PINYIN_TOOL_SECURITY_KEY";

        /// <summary>
        /// Output is key, line and user_id in that order, joined with '&amp;'. The line is URL encoded,
        /// so characters such as '&amp;', '=' or spaces in it stay part of the line value.
        /// </summary>
        internal static string GetPinyinUrlParams(string line)
        {
            StringBuilder sb = new StringBuilder();

            sb.Clear();
            sb.Append("key=");
            sb.Append(PinYinToolSecurityKey);
            sb.Append("&line=");
            // A null line is sent as an empty value. EscapeDataString turns "a b&c" into
            // "a%20b%26c", while the key and user id are appended without encoding.
            sb.Append(System.Uri.EscapeDataString(line ?? string.Empty));
            sb.Append("&user_id=");
            // The user id is read from the shared parameter instance on each call, so it reflects
            // whoever is logged in at that moment.
            sb.Append(CommonParamter.Instance.LoginUserId);

            return sb.ToString();
        }
    }
}
