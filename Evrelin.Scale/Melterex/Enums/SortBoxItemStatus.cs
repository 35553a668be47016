// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// The status of an item sorted into a box.
    /// </summary>
    public enum SortBoxItemStatus
    {
        Sorted,
        Removed
    }
}
