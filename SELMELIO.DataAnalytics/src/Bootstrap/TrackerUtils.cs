/*
 * Joins name parts with dots, so ("Ns","Cls","Run") gives "Ns.Cls.Run". The JIT never inlines it.
 */
using System.Runtime.CompilerServices;

namespace SELMELIO.DataAnalytics.Bootstrap
{
    public class TrackerUtils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetClassOrMethodFullPath(params string[] args)
        {
            return string.Join(".", args);
        }
    }
}
