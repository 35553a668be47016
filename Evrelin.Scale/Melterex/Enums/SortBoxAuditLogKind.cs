// Stand-in for the maker's Melterex.Enums library (not served): a minimal set of members inferred from the names and doc comments.
namespace Melterex.Enums
{
    /// <summary>
    /// The kind of sort box state an audit log represents.
    /// </summary>
    public enum SortBoxAuditLogKind
    {
        HardwareAssigned,
        OrderAssigned,
        StatusChanged
    }
}
