// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// A browser a user works in.
    /// </summary>
    public enum KnownBrowser
    {
        Unknown,
        Chrome,
        Firefox,
        Safari,
        Edge
    }
}
