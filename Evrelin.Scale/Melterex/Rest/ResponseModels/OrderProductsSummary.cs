using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a summary of products in an order.
    /// </summary>
    public class OrderProductsSummary
    {
        /// <summary>
        /// The unique ID of the order.
        /// </summary>
        public required int OrderId { get; set; }

        /// <summary>
        /// The total quantity of products.
        /// </summary>
        public required int Products { get; set; }

        /// <summary>
        /// The total quantity of units.
        /// </summary>
        public required int Units { get; set; }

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

        /// <summary>
        /// Dictionary of product IDs to location notes.
        /// </summary>
        public required IDictionary<string, string> LocationNotes { get; set; }
    }
}
