/*
 * Picks one name at random from a comma-separated list, through list and array extensions that
 * share one static Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QslCreator.Common
{
    public class StringFunctions
    {
        public string RandomImageBase(string images)
        {
            // Split always returns at least one element, so there is always something to pick; an
            // empty string yields "".
            return images.Split(',').ToList().RandomElement<string>();
        }
    }

    public static class CollectionExtension
    {
        private static readonly Random Rng = new Random();

        public static T RandomElement<T>(this IList<T> list)
        {
            // Next(n) gives 0 to n-1, so for a non-empty list the index is always in range.
            return list[Rng.Next(list.Count)];
        }

        public static T RandomElement<T>(this T[] array)
        {
            return array[Rng.Next(array.Length)];
        }
    }
}
