using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace lantevan.sdk.models.Common
{
    /// <summary>
    /// Helpers of the lesson models.
    /// </summary>
    public static class UtilityHelper
    {
        /// <summary>
        /// A full copy through a JSON round trip; members left out of JSON are not copied.
        /// </summary>
        public static object DeepClone(object source)
        {
            if (source == null) return null;
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(source), source.GetType());
        }

        /// <summary>
        /// The member's attribute of type T, or null.
        /// </summary>
        public static T GetAttribute<T>(this MemberInfo member) where T : System.Attribute
        {
            return member.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault();
        }
    }
}
