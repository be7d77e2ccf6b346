using System;
using System.Collections.Generic;

namespace GasDetectionTraining.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs action on each item, in order.
        /// </summary>
        public static void Apply<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
