/*
 * Sequence helpers: an order-sensitive hash over all items, and a combiner that packs two 16-bit
 * words into one int.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Extensions;

public static class CollectionExtensions
{
    public static int SequentialValuesHash<T>(this IEnumerable<T> source)
    {
        // An empty source returns 0. HashCode.Combine is seeded per process, so results differ
        // between runs.
        return source
            .Aggregate(0, (current, item) => HashCode.Combine(current, item.GetHashCode()));
    }

    public static int ToInt(this IEnumerable<ushort> source)
    {
        // Fewer than two items makes ElementAt(1) throw.
        var sourceList = source.Take(2).ToList();
        var first = sourceList.ElementAt(0);
        var second = sourceList.ElementAt(1);

        // Combine the two ushorts into an int
        return BitConverter.IsLittleEndian
            ? (first << 16) | second
            : (second << 16) | first;
    }
}
