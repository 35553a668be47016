// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// The drop-shipping status of an order.
    /// </summary>
    public enum DropShipStatus
    {
        None,
        Requested,
        Processed
    }
}
