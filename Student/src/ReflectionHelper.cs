namespace Student
{
    public static class ReflectionHelper<T> where T : new()
    {
        /// <summary>
        /// A new T holding the values of the source's readable properties that T has under the same
        /// name with a type they fit.
        /// </summary>
        public static T CloneItem(object source)
        {
            T item = new T();
            if (source == null)
                return item;
            foreach (var target in typeof(T).GetProperties())
            {
                var from = source.GetType().GetProperty(target.Name);
                if (from != null && from.CanRead && target.CanWrite && target.PropertyType.IsAssignableFrom(from.PropertyType))
                    target.SetValue(item, from.GetValue(source));
            }
            return item;
        }
    }
}
