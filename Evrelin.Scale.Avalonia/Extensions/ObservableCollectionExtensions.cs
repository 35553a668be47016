/*
 * Keeps observable collections in step with newer data and reorders them in place. It uses Add,
 * Remove and Move, so bound views receive individual change notifications. Each method locks on
 * the collection itself while it mutates.
 */
using System.Collections.ObjectModel;

namespace Evrelin.Scale.Avalonia.Extensions;

public static class ObservableCollectionExtensions
{
    public static void HydrateBy<TSource, TKey>(this ObservableCollection<TSource> source
        , IEnumerable<TSource> latest
        , Func<TSource, TKey> keySelector)
    {
        var current = source.ToList();
        // Differences are computed by key before taking the lock, so an item whose key matches
        // stays in place even if its other fields changed. For example, current keys {1,2} and
        // latest keys {2,3} add 3 and then remove 1.
        var addFromLatest = latest.ExceptBy(current.Select(keySelector), keySelector).ToList();
        var removeFromCurrent = current.ExceptBy(latest.Select(keySelector), keySelector).ToList();

        lock (source)
        {
            // Add the elements of `latest` missing from `current`
            foreach (var item in addFromLatest)
            {
                source.Add(item);
            }

            // Remove the elements of `current` missing from `latest`
            foreach (var item in removeFromCurrent)
            {
                // Remove finds the entry by the item's own equality, not by its key.
                source.Remove(item);
            }
        }
    }

    public static void SortAscending<TSource, TKey>(this ObservableCollection<TSource> source
        , Func<TSource, TKey> keySelector)
        where TSource : IEquatable<TSource>
    {
        var sorted = source.ToList().OrderBy(keySelector).ToList();
        Sort(source, sorted);
    }

    public static void SortDescending<TSource, TKey>(this ObservableCollection<TSource> source
        , Func<TSource, TKey> keySelector)
        where TSource : IEquatable<TSource>
    {
        var sorted = source.ToList().OrderByDescending(keySelector).ToList();
        Sort(source, sorted);
    }

    static void Sort<TSource>(this ObservableCollection<TSource> source
        , IList<TSource> sorted)
    {
        lock (source)
        {
            for (int i = 0, count = sorted.Count; i < count; i++)
            {
                var item = sorted[i];
                // Each sorted item moves from its current position to slot i, so after step i the
                // first i+1 slots hold the sorted prefix.
                var fromIndex = source.IndexOf(item);
                var toIndex = i;
                source.Move(fromIndex, toIndex);
            }
        }
    }
}
