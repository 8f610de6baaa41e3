/*
 * Holds one internal read-only key string for use within the assembly.
 */
namespace lantevan.sdk.utility.Paramter
{
    class SecurityConst
    {
        /// <summary>
        /// 得到key
        /// </summary>
        internal static readonly string SecurityKey = "YOUR_SECURITY_KEY";
    }
}
