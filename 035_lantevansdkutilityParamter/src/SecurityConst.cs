using System.Runtime.CompilerServices;
namespace lantevan.sdk.utility.Paramter
{
    internal class SecurityConst
    {
        /// <summary>
        /// Assigned once in the static constructor, then read-only everywhere.
        /// </summary>
        internal static readonly object SecurityKey;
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
