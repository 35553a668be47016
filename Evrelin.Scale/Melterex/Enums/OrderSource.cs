// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// The sales channel from which an order has been placed.
    /// </summary>
    public enum OrderSource
    {
        Unknown,
        Local,
        Website,
        Amazon,
        Ebay
    }
}
