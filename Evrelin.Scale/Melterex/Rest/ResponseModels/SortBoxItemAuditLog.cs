using Melterex.Enums;
using System;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a sort box item-related audit log.
    /// </summary>
    public class SortBoxItemAuditLog
    {
        /// <summary>
        /// The sequence ID of the log.
        /// </summary>
        public required long Id { get; set; }

        /// <summary>
        /// The timestamp interval end of the current sort box item state.
        /// </summary>
        public required DateTime Timestamp { get; set; }

        /// <summary>
        /// The kind of sort box item state represented by this audit log based on SortBoxCrc, RelatedOrderId and RelatedProductId.
        /// </summary>
        public required SortBoxItemAuditLogKind Kind { get; set; }

        /// <summary>
        /// The employee ID.
        /// </summary>
        public required int? UserId { get; set; }

        /// <summary>
        /// The user color.
        /// </summary>
        public required UserColor? UserColor { get; set; }

        /// <summary>
        /// The user agent ID.
        /// </summary>
        public required long? UserAgentId { get; set; }

        /// <summary>
        /// The device type.
        /// </summary>
        public required KnownDevice? Device { get; set; }

        /// <summary>
        /// The browser type.
        /// </summary>
        public required KnownBrowser? Browser { get; set; }

        /// <summary>
        /// The wall ID.
        /// </summary>
        public required int WallId { get; set; }

        /// <summary>
        /// The wall workflow.
        /// </summary>
        public required WallWorkflow Workflow { get; set; }

        /// <summary>
        /// The picklist ID.
        /// </summary>
        public required int? PicklistId { get; set; }

        /// <summary>
        /// The sortbox crc string.
        /// </summary>
        public required string SortBoxCrc { get; set; }

        /// <summary>
        /// The related order ID.
        /// </summary>
        public required int? OrderId { get; set; }

        /// <summary>
        /// The related order sort ID.
        /// </summary>
        public required DateTime? OrderSortId { get; set; }

        /// <summary>
        /// The barcode that was scanned, in case this the audit log corresponds with a barcode scanned kind of audit log.
        /// </summary>
        public required string Barcode { get; set; }

        /// <summary>
        /// The barcode input method, in case this the audit log corresponds with a barcode scanned kind of audit log.
        /// </summary>
        public required BarcodeInputMethod? BarcodeInputMethod { get; set; }

        /// <summary>
        /// The barcode kind that was scanned, in case this the audit log corresponds with a barcode scanned kind of audit log.
        /// </summary>
        public required BarcodeKind? BarcodeKind { get; set; }

        /// <summary>
        /// The product-related to the scanned barcode.
        /// </summary>
        public required string RelatedProductId { get; set; }

        /// <summary>
        /// The scanned quantity.
        /// </summary>
        public required int? QtySorted { get; set; }
    }
}
