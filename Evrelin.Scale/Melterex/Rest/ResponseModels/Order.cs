using Melterex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an order.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// The unique ID of the order.
        /// </summary>
        public required int Id { get; set; }

        /// <summary>
        /// The time of order placement.
        /// </summary>
        public required DateTime TimeOfOrder { get; set; }

        /// <summary>
        /// Whether the order is completed, pending, or cancelled.
        /// </summary>
        public required OrderStatusCode StatusCode { get; set; }

        /// <summary>
        /// The sales channel from which the order has been placed.
        /// </summary>
        public required OrderSource Channel { get; set; }

        /// <summary>
        /// The ID given by the channel.
        /// </summary>
        public required string ChannelOrderId { get; set; }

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
        /// Indicates whether the license plate label has been printed (if any).
        /// </summary>
        public required bool IsLicensePlateLabelPrinted { get; set; }

        /// <summary>
        /// The items/products that have been purchased.
        /// </summary>
        public required IEnumerable<OrderItem> Items { get; set; }

        /// <summary>
        /// The UTC date time when the order was shipped.
        /// </summary>
        public required DateTime? ShippedOn { get; set; }

        /// <summary>
        /// The employee ID of the user who completed the order shipment.
        /// </summary>
        public required int? ShippedBy { get; set; }

        /// <summary>
        /// The tracking number assigned to this shipped order by its carrier.
        /// </summary>
        public required string TrackingNumber { get; set; }
    }
}
