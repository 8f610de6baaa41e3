/*
 * Exposes one assembly-internal static read-only string named SecurityKey.
 */
namespace lantevan.sdk.utility.Paramter
{
    class SecurityConst
    {
        internal readonly static string SecurityKey = "YOUR_SECURITY_KEY";
    }
}
