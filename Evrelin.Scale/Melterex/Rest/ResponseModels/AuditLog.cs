using System;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an item from the audit log.
    /// </summary>
    public class AuditLog
    {
        /// <summary>
        /// The UTC timestamp of the audit log.
        /// </summary>
        public required DateTime Timestamp { get; set; }

        /// <summary>
        /// The wall-related audit log, if this log item is related to the wall.
        /// </summary>
        public required WallAuditLogWithDetails Wall { get; set; }

        /// <summary>
        /// The user session-related audit log, if this log item is related to the user session.
        /// </summary>
        public required UserSessionAuditLog UserSession { get; set; }

        /// <summary>
        /// The sort box-related audit log, if this log item is related to the sort box.
        /// </summary>
        public required SortBoxAuditLog SortBox { get; set; }

        /// <summary>
        /// The sort box item-related audit log, if this log item is related to the sort box item.
        /// </summary>
        public required SortBoxItemAuditLog SortBoxItem { get; set; }
    }
}
