using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SELMELIO.Attributes;

namespace SELMELIO.ZalreMex.PackPorts
{
    /// <summary>
    /// Reads and writes a model's properties under their data field (column) names.
    /// </summary>
    public class DataFieldContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // Inherited Column attributes count too; a Column with no name keeps the member's
            // usual JSON name.
            var column = member.GetCustomAttribute<ColumnAttribute>(true);
            if (column != null && !string.IsNullOrEmpty(column.Name))
            {
                // Json.NET uses one name for reading and writing, so both use the column name.
                property.PropertyName = column.Name;
            }
            return property;
        }
    }
}
