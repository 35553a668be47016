// Stand-in for a model of the maker's Melterex.Rest library (not served): nothing reads its members, so it has none.
namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a user session-related audit log.
    /// </summary>
    public class UserSessionAuditLog
    {
    }
}
