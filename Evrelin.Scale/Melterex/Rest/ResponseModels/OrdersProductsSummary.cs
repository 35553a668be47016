using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a summary of products in orders.
    /// </summary>
    public class OrdersProductsSummary
    {
        /// <summary>
        /// The total quantity of orders.
        /// </summary>
        public required int Orders { get; set; }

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
        /// Dictionary of order IDs to sort box products summaries.
        /// </summary>
        public required IDictionary<int, SortBoxProductsSummary> PerOrder { get; set; }

        /// <summary>
        /// Dictionary of product IDs to in stock quantities.
        /// </summary>
        public required IDictionary<string, ProductUnitsInWarehouse> UnitsPerProduct { get; set; }

        /// <summary>
        /// Collection of the order IDs.
        /// </summary>
        public required IEnumerable<int> OrderIds { get; set; }

        /// <summary>
        /// Dictionary of product IDs to location notes.
        /// </summary>
        public required IDictionary<string, string> LocationNotes { get; set; }
    }
}
