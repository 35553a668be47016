using Melterex.Enums;
using System;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a physical sort box and its properties.
    /// </summary>
    public class SortBox
    {
        /// <summary>
        /// The unique database ID of the sort box.
        /// </summary>
        public required int Id { get; set; }

        /// <summary>
        /// The wall ID which this sort box belongs to.
        /// </summary>
        public required int WallId { get; set; }

        /// <summary>
        /// The index of this box counting from left to right as a 1-based index.
        /// </summary>
        public required int OrdinalNumber { get; set; }

        /// <summary>
        /// The physical hardware ID of this sort box.
        /// </summary>
        public required string HardwareId { get; set; }

        /// <summary>
        /// The crc code string of this sort box.
        /// </summary>
        public required string Crc { get; set; }

        /// <summary>
        /// The status of this sorting box.
        /// </summary>
        public required SortBoxStatus Status { get; set; }

        /// <summary>
        /// The related order ID, if any.
        /// </summary>
        public required int? AssignedOrderId { get; set; }

        /// <summary>
        /// The related order sort ID, if any.
        /// </summary>
        public required DateTime? AssignedOrderSortId { get; set; }

        /// <summary>
        /// The related picklist ID, if any.
        /// </summary>
        public required int? RelatedPicklistId { get; set; }

        
        /// <summary>
        /// The capacity of the box.
        /// </summary>
        public required SortBoxCapacity Capacity { get; set; }

        /// <summary>
        /// Returns a string representation of the sort box.
        /// </summary>
        /// <returns>The string representation of the sort box.</returns>
        public override string ToString()
        {
            // For Unknown status the order and sort fields are left out. Every other status prints
            // them, even when they are null.
            if (Status == SortBoxStatus.Unknown)
            {
                // A null HardwareId or Crc prints as its placeholder, so neither bracket is blank.
                // For example, Id 7 at OrdinalNumber 3 with no hardware details gives "7 #3
                // Unknown [Hardware # <unknown-id>] [<unknown-crc>]".
                return $"{Id} #{OrdinalNumber} {Status} [Hardware # {HardwareId ?? "<unknown-id>"}] [{Crc ?? "<unknown-crc>"}]";
            }
            else
                return $"{Id} #{OrdinalNumber} {Status} (Order {AssignedOrderId}, Sort # {AssignedOrderSortId}) [Hardware # {HardwareId ?? "<unknown-id>"}] [{Crc ?? "<unknown-crc>"}]";
        }
    }
}
