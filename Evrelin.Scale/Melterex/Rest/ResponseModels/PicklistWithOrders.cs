using Melterex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a picklist.
    /// </summary>
    public class PicklistWithOrders
    {
        /// <summary>
        /// The unique ID of the picklist.
        /// </summary>
        public required int Id { get; set; }

        /// <summary>
        /// The name of the picklist.
        /// </summary>
        public required string Title { get; set; }

        /// <summary>
        /// The date when the picklist was generated/created.
        /// </summary>
        public required DateTime GeneratedOn { get; set; }

        /// <summary>
        /// The user who generated the picklist.
        /// </summary>
        public required User GeneratedBy { get; set; }

        /// <summary>
        /// The status code of the picklist.
        /// </summary>
        public required PicklistStatus Status { get; set; }

        /// <summary>
        /// The classification of the picklist.
        /// </summary>
        public required PicklistType Type { get; set; }

        /// <summary>
        /// The cached total quantity of the picklist's units.
        /// </summary>
        public required int CachedUnits { get; set; }

        /// <summary>
        /// The total quantity of the picklist's units.
        /// </summary>
        public required int Units { get; set; }

        /// <summary>
        /// The quantity of the picklist's units which have been picked (based on order statuses).
        /// </summary>
        public required int UnitsPicked { get; set; }

        /// <summary>
        /// The total quantity of orders which are missing based on order statuses.
        /// </summary>
        public required int MissingOrders { get; set; }

        /// <summary>
        /// The warehouse ID associated with the picklist if it was generated for multiple orders in a warehouse.
        /// </summary>
        public required int? WarehouseId { get; set; }

        /// <summary>
        /// The unique IDs of the orders with a single item.
        /// </summary>
        public required IEnumerable<int> SingleItemOrderIds { get; set; }

        /// <summary>
        /// The unique IDs of the orders with multiple items.
        /// </summary>
        public required IEnumerable<int> MultiItemOrderIds { get; set; }

        /// <summary>
        /// The unique IDs of the products from the picklist's orders.
        /// </summary>
        public required IEnumerable<string> ProductIds { get; set; }

        /// <summary>
        /// The orders to be packed from the picklist.
        /// </summary>
        public required IEnumerable<PicklistOrder> Orders { get; set; }

        /// <summary>
        /// The products to be found for the picklist.
        /// </summary>
        public required IEnumerable<PicklistProductWithOrders> Products { get; set; }

        /// <summary>
        /// Returns a string representation of the picklist.
        /// </summary>
        /// <returns>The picklist.</returns>
        public override string ToString()
        {
            // Same text as Picklist.ToString, and it also reports CachedUnits rather than Units.
            // For example, Title "Morning" with CachedUnits 40 gives "Morning (40 units, ...)",
            // followed by the Status and Type names. The Orders and Products collections are never
            // touched here, so the string does not depend on their size. It also does not fail
            // when either collection is null. A null Title prints as empty.
            return string.Format("{0} ({1} units, {2}, {3})", Title, CachedUnits, Status, Type);
        }
    }
}
