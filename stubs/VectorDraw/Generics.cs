// Stands in for VectorDraw (VectorDraw.Generics): the generic array that the VectorDraw collections build on.
using System.Collections;
using System.Collections.Generic;

namespace VectorDraw.Generics
{
    public class vdArray<T> : IEnumerable<T>
    {
        internal List<T> mItems;

        public vdArray() { mItems = new List<T>(); }
        public vdArray(int capacity) { mItems = new List<T>(capacity > 0 ? capacity : 0); }

        public int Count { get { return mItems.Count; } }
        public virtual T this[int index] { get { return mItems[index]; } set { mItems[index] = value; } }

        public virtual void AddItem(T item) { mItems.Add(item); }
        public void InsertAt(int index, T item) { mItems.Insert(index, item); }
        public void RemoveAt(int index) { mItems.RemoveAt(index); }
        public virtual void RemoveAll() { mItems.Clear(); }
        public T Last() { return mItems.Count == 0 ? default(T) : mItems[mItems.Count - 1]; }
        public T[] ToArray() { return mItems.ToArray(); }

        public IEnumerator<T> GetEnumerator() { return new List<T>(mItems).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
