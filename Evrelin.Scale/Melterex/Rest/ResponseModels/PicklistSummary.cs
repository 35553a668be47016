using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a summary of products in a picklist.
    /// </summary>
    public class PicklistSummary
    {
        /// <summary>
        /// The unique ID of the picklist.
        /// </summary>
        public required int PicklistId { get; set; }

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
        /// The quantity of units that have been picked (based on order statuses).
        /// </summary>
        public required int UnitsPicked { get; set; }

        /// <summary>
        /// Dictionary of product IDs to required quantities.
        /// </summary>
        public required IDictionary<string, int> Required { get; set; }

        /// <summary>
        /// Dictionary of product IDs to picked quantities (based on order statuses).
        /// </summary>
        public required IDictionary<string, int> Picked { get; set; }

        /// <summary>
        /// Dictionary of product IDs to remaining quantities (based on order statuses).
        /// </summary>
        public required IDictionary<string, int> Remaining { get; set; }

        /// <summary>
        /// Collection of the order IDs.
        /// </summary>
        public required IEnumerable<int> OrderIds { get; set; }
    }
}
