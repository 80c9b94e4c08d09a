/*
 * Tests a value against a list by default equality; a null list throws.
 */
using System;
using System.Linq;

static class Extensions
{
    public static bool In<T>(this T item, params T[] items)
    {
        if (items == null)
            throw new ArgumentNullException("items");

        return items.Contains (item);
    }
}
