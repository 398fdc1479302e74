using System;
using System.Collections.Generic;

namespace ModernWarplanes.Definitions
{
    public static class Utils
    {
        /// <summary>
        /// The entry with the highest key; null for an empty list.
        /// </summary>
        public static T FindMax<T>(List<T> list, Func<T, int> key) where T : class
        {
            T best = null;
            foreach (T item in list)
            {
                if (best == null || key(item) > key(best))
                {
                    best = item;
                }
            }
            return best;
        }
    }
}
