// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// The workflow of a sorting wall.
    /// </summary>
    public enum WallWorkflow
    {
        Sorting,
        Packing
    }
}
