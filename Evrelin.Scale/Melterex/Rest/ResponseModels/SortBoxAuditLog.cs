using Melterex.Enums;
using System;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a sort box-related audit log.
    /// </summary>
    public class SortBoxAuditLog
    {
        /// <summary>
        /// The sequence ID of the log.
        /// </summary>
        public required long Id { get; set; }

        /// <summary>
        /// The timestamp interval end of the current sort box state.
        /// </summary>
        public required DateTime Timestamp { get; set; }

        /// <summary>
        /// The kind of sort box state represented by this audit log based on HardwareId, Crc AssignedOrderId, AssignedOrderSortId and Status.
        /// </summary>
        public required SortBoxAuditLogKind Kind { get; set; }

        /// <summary>
        /// The employee ID.
        /// </summary>
        public required int? UserId { get; set; }

        /// <summary>
        /// The user color.
        /// </summary>
        public required UserColor? UserColor { get; set; }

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
        /// The related order ID, if any.
        /// </summary>
        public required int? OrderId { get; set; }

        /// <summary>
        /// The related order sort ID, if any.
        /// </summary>
        public required DateTime? OrderSortId { get; set; }
    }
}
