using Melterex.Enums;
using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents order IDs and their total units sorted.
    /// </summary>
    public class OrderSortingStats
    {
        /// <summary>
        /// The unique IDs of orders who's items were sorted.
        /// </summary>
        public required IEnumerable<int> OrderIds { get; set; }

        /// <summary>
        /// Dictionary of orders and their shipping status.
        /// </summary>
        public required IDictionary<int, OrderShippingStatus> ShippingStatus { get; set; }

        /// <summary>
        /// Dictionary of orders and their total units sorted.
        /// </summary>
        public required IDictionary<int, int> ByTotalUnits { get; set; }
    }
}
