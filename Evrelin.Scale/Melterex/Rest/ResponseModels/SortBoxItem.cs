using Melterex.Enums;
using System;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an item that was sorted.
    /// </summary>
    public class SortBoxItem
    {
        /// <summary>
        /// The unique ID of the sort box item.
        /// </summary>
        public required int Id { get; set; }

        /// <summary>
        /// The sort box ID in which the item was sorted.
        /// </summary>
        public required int SortBoxId { get; set; }

        /// <summary>
        /// The crc string of the sortbox in which the item was sorted (duplicate value for avoiding a join to sortbox to get the crc string).
        /// </summary>
        public required string SortBoxCrc { get; set; }

        /// <summary>
        /// The status of the item sorted.
        /// </summary>
        public required SortBoxItemStatus Status { get; set; }

        /// <summary>
        /// The barcode that was scanned.
        /// </summary>
        public required string ScannedBarcode { get; set; }

        /// <summary>
        /// The barcode kind that was scanned.
        /// </summary>
        public required BarcodeKind ScannedBarcodeKind { get; set; }

        /// <summary>
        /// How was the barcode input.
        /// </summary>
        public required BarcodeInputMethod ScannedBarcodeInputMethod { get; set; }

        /// <summary>
        /// The product-related to the scanned barcode.
        /// </summary>
        public required string RelatedProductId { get; set; }

        /// <summary>
        /// The order-related to the product in the sort box.
        /// </summary>
        public required int RelatedOrderId { get; set; }

        /// <summary>
        /// When the item was scanned.
        /// </summary>
        public required DateTime SortedOn { get; set; }

        /// <summary>
        /// The user who scanned the barcode (Employee Id).
        /// </summary>
        public required int SortedBy { get; set; }

        /// <summary>
        /// The scanned quantity.
        /// </summary>
        public required int QtySorted { get; set; }

        /// <summary>
        /// Whether the serial number of the scanned barcode confirmed the serial number declared on the order.
        /// </summary>
        public bool? SerialNumberConfirmed { get; set; }

        /// <summary>
        /// Whether the Amazon transparency code of the scanned barcode confirmed the Amazon transparency code declared on the order.
        /// </summary>
        public bool? AmazonTransparencyCodeConfirmed { get; set; }

        /// <summary>
        /// Returns a string representation of the sort box item.
        /// </summary>
        /// <returns>The string representation of the sort box item.</returns>
        public override string ToString()
        {
            // Slot shows SortBoxId, the database ID, not the box's 1-based OrdinalNumber. For
            // example, QtySorted 1, SortBoxId 12 and RelatedOrderId 900 end the text with
            // "(Product 'A1', Qty 1, Slot 12, Order 900)". Status and ScannedBarcodeKind print by
            // enum name. SortedOn, SortedBy and both confirmation flags are not included. A null
            // barcode or product ID prints as empty quotes.
            return $"{Status} {ScannedBarcodeKind} '{ScannedBarcode}' (Product '{RelatedProductId}', Qty {QtySorted}, Slot {SortBoxId}, Order {RelatedOrderId})";
        }
    }
}
