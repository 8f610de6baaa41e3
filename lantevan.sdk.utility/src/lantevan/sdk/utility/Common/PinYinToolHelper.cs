/*
 * Holds three key values as internal static object fields. They are assigned once, in the static
 * constructor that runs the first time the class is used.
 */
using lantevan.sdk.models.Models;
using lantevan.sdk.utility.Services;
using SELMELIO.Models;
using SELMELIO.Net;
using SELMELIO.Utilities;
using lantevan.sdk.utility.Reporting;

namespace lantevan.sdk.utility.Common
{
    internal class PinYinToolHelper
    {
        internal static readonly object SecretKey;
        internal static readonly object PUBLICKEY;
        internal static readonly object PinYinToolSecurityKey;
        static PinYinToolHelper()
        {
            SecretKey = "YOUR_SECRET_KEY";
            PUBLICKEY = "YOUR_PUBLIC_KEY";
            PinYinToolSecurityKey = "YOUR_PINYIN_TOOL_SECURITY_KEY";
        }
    }
}
