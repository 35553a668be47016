// Stand-in for a model of the maker's Melterex.Rest library (not served): nothing reads its members, so it has none.
namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a wall-related audit log.
    /// </summary>
    public class WallAuditLogWithDetails
    {
    }
}
