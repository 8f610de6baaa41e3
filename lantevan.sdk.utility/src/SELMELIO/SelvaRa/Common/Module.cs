using System.Collections;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The running module's shared context.
    /// </summary>
    public class Module
    {
        public static Module Context { get; } = new Module();

        /// <summary>
        /// Values the host shares by name (such as "SingleServerAppSetting" = "true" for the
        /// online book list, "AccessManager" for the IAccessible proxy); a missing name reads null.
        /// </summary>
        public Hashtable GlobalData { get; } = Hashtable.Synchronized(new Hashtable());
    }
}
