using System.Runtime.CompilerServices;
namespace lantevan.sdk.utility.Paramter
{
    public class SecurityConst
    {
        /// <summary>
        /// Assigned once in the static constructor, then read-only everywhere; callers send it as
        /// the "skey" of their requests.
        /// </summary>
        public static readonly string SecurityKey;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SecurityConst()
        {
        }
        static SecurityConst()
        {
            SecurityKey = "SECURITY_KEY_PLACEHOLDER";
        }
    }
}
