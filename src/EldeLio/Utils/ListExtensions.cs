using System;
using System.Collections.Generic;

namespace EldeLio.Utils
{
    public static class ListExtensions
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates) with the given random source.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, Random rnd)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = rnd.Next(i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
