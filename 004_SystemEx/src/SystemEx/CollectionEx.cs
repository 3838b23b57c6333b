/*
 * Scans an array front to back and collects, in ascending order, each index whose element the
 * predicate accepts; no match yields an empty list.
 */
using System;
using System.Collections.Generic;

namespace SystemEx
{
    public static class CollectionEx
    {
        public static List<int> FindAllIndexOf<T>(this T[] a, Predicate<T> match)
        {
            var indexes = new List<int>();
            for (int i = 0; i < a.Length; i++)
            {
                if (match(a[i]))
                {
                    indexes.Add(i);
                }
            }
            return indexes;
        }
    }
}
