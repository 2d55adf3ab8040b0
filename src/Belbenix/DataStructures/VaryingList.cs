using System;
using System.Collections;
using System.Collections.Generic;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// A growing list whose backing array is open: buffer[i] for i below size may be rewritten in
    /// place, which a mesh builder does to move vertices of a ring it has already filled.
    /// </summary>
    public class VaryingList<T> : IEnumerable<T>
    {
        public T[] buffer = new T[32];
        public int size;

        private T[] exactArray;

        /// <summary>
        /// Doubles the buffer when it is full, so earlier indexes keep their items.
        /// </summary>
        public void Add(T item)
        {
            if (size == buffer.Length)
            {
                T[] grown = new T[buffer.Length * 2];
                Array.Copy(buffer, grown, size);
                buffer = grown;
            }
            buffer[size++] = item;
        }

        /// <summary>
        /// Hands callback an array of exactly length items, the first length of the list. The
        /// buffer itself is passed when it has that length; otherwise one array is kept and reused
        /// while the length stays the same, so the copy is made without a new allocation each call.
        /// </summary>
        public void AsArrayOfLength(int length, Action<T[]> callback)
        {
            if (buffer.Length == length)
            {
                callback(buffer);
                return;
            }
            if (exactArray == null || exactArray.Length != length)
                exactArray = new T[length];
            Array.Copy(buffer, exactArray, Math.Min(length, buffer.Length));
            callback(exactArray);
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < size; i++)
                yield return buffer[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
