using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents the relationship between an order's serial numbers and in-stock units of those serials.
    /// </summary>
    public class OrderRelatedSerialNumbers
    {
        /// <summary>
        /// Serial numbers that the order has recorded.
        /// </summary>
        public required IEnumerable<OrderSerialNumber> OrderSerials { get; set; }

        /// <summary>
        /// Serial numbers of the in-stock product units that were manually set as these units were scanned or otherwise associated.
        /// </summary>
        public required IEnumerable<ProductSerialNumber> ProductSerials { get; set; }
    }
}
