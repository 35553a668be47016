namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an audit log's historical server owner.
    /// </summary>
    public class AuditContext
    {
        /// <summary>
        /// The client ID.
        /// </summary>
        public required int ClientId { get; set; }

        /// <summary>
        /// The user ID.
        /// </summary>
        public required int? UserId { get; set; }
    }
}
