// Replacement of outside code: UniLinq, the LINQ the game imports, with only the ToDictionary it
// calls, handed on to System.Linq.
using System;
using System.Collections.Generic;

namespace UniLinq
{
    public static class Enumerable
    {
        public static Dictionary<TKey, TSource> ToDictionary<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return System.Linq.Enumerable.ToDictionary(source, keySelector);
        }
    }
}
