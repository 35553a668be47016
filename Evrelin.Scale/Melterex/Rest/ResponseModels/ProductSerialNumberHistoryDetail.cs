namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a product serial number.
    /// </summary>
    public class ProductSerialNumberHistoryDetail
    {
        /// <summary>
        /// The event ID.
        /// </summary>
        public required long HistoryId { get; set; }

        /// <summary>
        /// The product ID.
        /// </summary>
        public required string ProductId { get; set; }

        /// <summary>
        /// The serial number.
        /// </summary>
        public required string SerialNumber { get; set; }

        /// <summary>
        /// The inventory purchase ID.
        /// </summary>
        public required int? PurchaseId { get; set; }

        /// <summary>
        /// The order ID.
        /// </summary>
        public required int? OrderId { get; set; }

        /// <summary>
        /// The order item ID.
        /// </summary>
        public required int? OrderItemId { get; set; }

        /// <summary>
        /// The inventory RMA ID.
        /// </summary>
        public required int? RmaId { get; set; }

        /// <summary>
        /// The credit memo ID.
        /// </summary>
        public required int? CreditMemoId { get; set; }

        /// <summary>
        /// The warehouse ID.
        /// </summary>
        public required int? WarehouseId { get; set; }

        /// <summary>
        /// The warehouse bin ID.
        /// </summary>
        public required int? LocationBinId { get; set; }

        /// <summary>
        /// The credit memo reason code.
        /// </summary>
        public required string CreditMemoReason { get; set; }

        /// <summary>
        /// The inventory FBA shipment ID.
        /// </summary>
        public required int? FbaShipmentId { get; set; }

        /// <summary>
        /// The warehouse transfer ID.
        /// </summary>
        public required int? WarehouseTransferRequestId { get; set; }
    }
}
