/*
 * Adds Java-style lowercase list methods to List<T>, each forwarding to the matching List member.
 */
using System.Collections.Generic;

namespace com.almevan.compatibility.java
{
    public static class ListExtensions
    {
        public static void add<T>(this List<T> _list, T item)
        {
            _list.Add(item);
        }

        public static void clear<T>(this List<T> _list)
        {
            _list.Clear();
        }

        public static T get<T>(this List<T> _list, int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1, as the
            // indexer does.
            return _list[index];
        }

        public static int size<T>(this List<T> _list)
        {
            return _list.Count;
        }

        public static T[] toArray<T>(this List<T> _list)
        {
            // Returns a new array, so later changes to the list do not affect it.
            return _list.ToArray();
        }
    }
}
