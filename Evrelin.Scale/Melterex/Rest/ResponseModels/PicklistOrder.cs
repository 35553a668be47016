using Melterex.Enums;
using System;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an order within a picklist.
    /// </summary>
    public class PicklistOrder
    {
        /// <summary>
        /// The unique ID of the order.
        /// </summary>
        public required int OrderId { get; set; }

        /// <summary>
        /// The time of order placement.
        /// </summary>
        public required DateTime? TimeOfOrder { get; set; }

        /// <summary>
        /// Whether the order is completed, pending, or cancelled.
        /// </summary>
        public required OrderStatusCode StatusCode { get; set; }

        /// <summary>
        /// The shipping status of the order.
        /// </summary>
        public required OrderShippingStatus ShippingStatus { get; set; }

        /// <summary>
        /// The picking status of the order.
        /// </summary>
        public required OrderPickingStatus PickingStatus { get; set; }

        /// <summary>
        /// The total quantity of the order's units.
        /// </summary>
        public required int TotalUnits { get; set; }

        /// <summary>
        /// The quantity of the order's units that have been picked.
        /// </summary>
        public required int TotalUnitsPicked { get; set; }
    }
}
