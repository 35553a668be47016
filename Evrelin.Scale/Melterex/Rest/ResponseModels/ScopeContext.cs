namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an audit log's historical server operation.
    /// </summary>
    public class ScopeContext
    {
        /// <summary>
        /// The API request activity ID.
        /// </summary>
        public required string ActivityId { get; set; }

        /// <summary>
        /// The API request trace ID.
        /// </summary>
        public required string TraceId { get; set; }
    }
}
