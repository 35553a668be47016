using Melterex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a physical sort box and its properties.
    /// </summary>
    public class SortBoxWithItems
    {
        /// <summary>
        /// The unique database ID of the sort box.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The wall ID which this sort box belongs to.
        /// </summary>
        public int WallId { get; set; }

        /// <summary>
        /// The index of this box counting from left to right as a 1-based index.
        /// </summary>
        public int OrdinalNumber { get; set; }

        /// <summary>
        /// The physical hardware ID of this sort box.
        /// </summary>
        public string HardwareId { get; set; }

        /// <summary>
        /// The crc code string of this sort box.
        /// </summary>
        public string Crc { get; set; }

        /// <summary>
        /// The status of this sorting box.
        /// </summary>
        public SortBoxStatus Status { get; set; }

        /// <summary>
        /// The related order ID, if any.
        /// </summary>
        public int? AssignedOrderId { get; set; }

        /// <summary>
        /// The related order sort ID, if any.
        /// </summary>
        public DateTime? AssignedOrderSortId { get; set; }

        /// <summary>
        /// The related picklist ID, if any.
        /// </summary>
        public int? RelatedPicklistId { get; set; }

        /// <summary>
        /// The user color.
        /// </summary>
        public UserColor? UserColor { get; set; }

        /// <summary>
        /// The capacity of the box.
        /// </summary>
        public SortBoxCapacity Capacity { get; set; }

        /// <summary>
        /// Unlike the properties on SortBox, nothing here is required, and default for this
        /// reference type is null. Items therefore stays null unless it is assigned, so callers
        /// that enumerate it must check for null first.
        /// </summary>
        public IEnumerable<SortBoxItem> Items { get; set; } = default;

        /// <summary>
        /// Returns a string representation of the sort box.
        /// </summary>
        /// <returns>The string representation of the sort box.</returns>
        public override string ToString()
        {
            // Same text as SortBox.ToString. UserColor, Capacity and Items are not printed, so a
            // SortBox and a SortBoxWithItems with matching fields give identical strings.
            if (Status == SortBoxStatus.Unknown)
            {
                // A null AssignedOrderId prints as "Order ,". AssignedOrderSortId is formatted
                // with the current culture's DateTime format, so the text varies by machine.
                return $"{Id} #{OrdinalNumber} {Status} [Hardware # {HardwareId ?? "<unknown-id>"}] [{Crc ?? "<unknown-crc>"}]";
            }
            else
                return $"{Id} #{OrdinalNumber} {Status} (Order {AssignedOrderId}, Sort # {AssignedOrderSortId}) [Hardware # {HardwareId ?? "<unknown-id>"}] [{Crc ?? "<unknown-crc>"}]";
        }
    }
}
