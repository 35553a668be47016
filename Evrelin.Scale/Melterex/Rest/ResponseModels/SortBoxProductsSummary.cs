using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a summary of products in a sort box.
    /// </summary>
    public class SortBoxProductsSummary
    {
        /// <summary>
        /// Dictionary of product IDs to required quantities.
        /// </summary>
        public required IDictionary<string, int> Required { get; set; }

        /// <summary>
        /// Dictionary of product IDs to sorted quantities.
        /// </summary>
        public required IDictionary<string, int> Sorted { get; set; }

        /// <summary>
        /// Dictionary of product IDs to remaining quantities.
        /// </summary>
        public required IDictionary<string, int> Remaining { get; set; }
    }
}
