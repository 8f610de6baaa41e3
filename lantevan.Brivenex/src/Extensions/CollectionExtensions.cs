using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace lantevan.Brivenex.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Replaces the collection's items with these.
        /// </summary>
        public static void ReAddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            // Cleared before the null check, so null items leaves the collection empty rather than
            // unchanged.
            collection.Clear();
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                // Adds one item at a time, so observers get a Reset and then one Add notification
                // per item.
                collection.Add(item);
            }
        }
    }
}
