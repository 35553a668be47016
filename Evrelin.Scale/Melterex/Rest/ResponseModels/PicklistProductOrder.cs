using Melterex.Enums;
using System;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an order within a picklist's product.
    /// </summary>
    public class PicklistProductOrder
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
        /// The drop-shipping status of the order.
        /// </summary>
        public required DropShipStatus DropShipStatus { get; set; }

        /// <summary>
        /// The shipping status of the order.
        /// </summary>
        public required OrderShippingStatus ShippingStatus { get; set; }

        /// <summary>
        /// The picking status of the order.
        /// </summary>
        public required OrderPickingStatus PickingStatus { get; set; }

        /// <summary>
        /// Indicates whether this order's license plate label has been printed (if any).
        /// </summary>
        public required bool IsLicensePlateLabelPrinted { get; set; }

        /// <summary>
        /// The quantity of the product's units in the order.
        /// </summary>
        public required int ProductUnits { get; set; }

        /// <summary>
        /// The quantity of the product's units in the order that have been picked.
        /// </summary>
        public required int ProductUnitsPicked { get; set; }
    }
}
