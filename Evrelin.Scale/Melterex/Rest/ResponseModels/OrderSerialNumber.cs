namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an order serial number.
    /// </summary>
    public class OrderSerialNumber
    {
        /// <summary>
        /// The order ID.
        /// </summary>
        public required int OrderId { get; set; }

        /// <summary>
        /// The product ID.
        /// </summary>
        public required string ProductId { get; set; }

        /// <summary>
        /// The serial number.
        /// </summary>
        public required string SerialNumber { get; set; }

        /// <summary>
        /// The order item ID.
        /// </summary>
        public required int OrderItemId { get; set; }

        /// <summary>
        /// The bundle item ID.
        /// </summary>
        public required int? OrderItemBundleItemId { get; set; }
    }
}
