// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// Whether the order is completed, pending, or cancelled.
    /// </summary>
    public enum OrderStatusCode
    {
        Pending,
        Completed,
        Cancelled
    }
}
