using System.Collections;
using System.Collections.Generic;

namespace SELMELIO.Models
{
    /// <summary>
    /// A list that several threads may change while others enumerate it: every change takes a lock,
    /// and an enumeration walks a copy taken at its start.
    /// </summary>
    public class EnumSafeList<T> : ICollection<T>
    {
        private readonly List<T> mItems = new List<T>();

        public int Count
        {
            get { lock (mItems) return mItems.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(T item)
        {
            lock (mItems) mItems.Add(item);
        }

        public void Clear()
        {
            lock (mItems) mItems.Clear();
        }

        public bool Contains(T item)
        {
            lock (mItems) return mItems.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (mItems) mItems.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            lock (mItems) return mItems.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (mItems) return ((IEnumerable<T>)mItems.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
