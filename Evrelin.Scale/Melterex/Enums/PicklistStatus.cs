// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// The status code of a picklist.
    /// </summary>
    public enum PicklistStatus
    {
        Open,
        InProgress,
        Completed
    }
}
