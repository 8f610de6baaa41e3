using System;
using System.Collections.Generic;
using System.Reflection;
using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// Builds a new entity T from a model or another entity: each [Column] property of T takes the
    /// value of the source's [Column] property with the same column name.
    /// </summary>
    public class guidConvert<T> where T : new()
    {
        private readonly object mSource;

        public guidConvert(object source)
        {
            mSource = source;
        }

        public T GetNewmodel()
        {
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo p in mSource.GetType().GetProperties())
            {
                var column = p.GetCustomAttribute<ColumnAttribute>(true);
                if (column != null && p.CanRead)
                {
                    values[column.Name] = p.GetValue(mSource, null);
                }
            }

            T model = new T();
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                var column = p.GetCustomAttribute<ColumnAttribute>(true);
                object value;
                if (column != null && p.CanWrite && values.TryGetValue(column.Name, out value) && value != null)
                {
                    Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    p.SetValue(model, type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type), null);
                }
            }

            return model;
        }
    }
}
