using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Extensions.Core
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// The sequence as an array; an array is returned as it is.
        /// </summary>
        public static T[] AsArray<T>(this IEnumerable<T> values)
        {
            return values as T[] ?? values.ToArray();
        }

        public static bool IsOneOf<T>(this T value, params T[] values)
        {
            return values.Contains(value);
        }

        /// <summary>
        /// The position of the first item that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> values, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var value in values)
            {
                if (predicate(value))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Sets every item to the value.
        /// </summary>
        public static void Initialize<T>(this T[] values, T value)
        {
            for (var i = 0; i < values.Length; i++)
            {
                values[i] = value;
            }
        }

        public static void InitializeZero(this double[] values)
        {
            values.Initialize(0.0);
        }
    }
}
