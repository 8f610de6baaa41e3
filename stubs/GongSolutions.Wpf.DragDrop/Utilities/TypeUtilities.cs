// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry here): a small working
// replacement of its list helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GongSolutions.Wpf.DragDrop.Utilities
{
    public static class TypeUtilities
    {
        /// <summary>The items as a list of their nearest common type (object when they share none).</summary>
        public static IEnumerable CreateDynamicallyTypedList(IEnumerable source)
        {
            var items = source?.Cast<object>().ToList() ?? new List<object>();
            Type type = items.Count == 0 ? typeof(object) : items.Select(i => i?.GetType() ?? typeof(object)).Aggregate(CommonBase);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            foreach (var item in items)
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>The list behind <paramref name="enumerable"/> (a collection view's source), or null.</summary>
        public static IList TryGetList(IEnumerable enumerable)
        {
            if (enumerable is ICollectionView view)
            {
                return view.SourceCollection as IList;
            }
            return enumerable as IList;
        }

        private static Type CommonBase(Type a, Type b)
        {
            for (var t = a; t != null; t = t.BaseType)
            {
                if (t.IsAssignableFrom(b))
                {
                    return t;
                }
            }
            return typeof(object);
        }
    }
}
