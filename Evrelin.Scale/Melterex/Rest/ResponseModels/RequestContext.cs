namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an audit log request context.
    /// </summary>
    public class RequestContext
    {
        /// <summary>
        /// The request route.
        /// </summary>
        public required string Route { get; set; }

        /// <summary>
        /// The request query.
        /// </summary>
        public required string Query { get; set; }
    }
}
