/*
 * Gets the item at a zero-based position of a collection view by walking its enumerator from the
 * start.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    public static class CollectionViewExtensions
    {
        public static T Index<T>(this ICollectionView view, int index)
        {
            IEnumerator enumerator = view.GetEnumerator();
            
            var i = 0;
            // A negative or too-large index never matches, so the result stays default(T).
            var result = default(T);
            while (enumerator.MoveNext())
            {
                if (i == index)
                {
                    result= (T) enumerator.Current;
                    break;
                }
                i++;
            }
            return result;
        }
    }
}
