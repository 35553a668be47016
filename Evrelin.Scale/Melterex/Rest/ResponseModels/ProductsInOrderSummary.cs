using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a summary of products requiring 1:1 serial units.
    /// </summary>
    public class ProductsInOrderSummary
    {
        /// <summary>
        /// The total units of serial-required products in the order.
        /// </summary>
        public required int TotalUnits { get; set; }

        /// <summary>
        /// The serial numbers that were resolved (either unique, or through stock clearance).
        /// </summary>
        public required IEnumerable<string> Serials { get; set; }

        /// <summary>
        /// The quantity of 1:1 serial numbers resolved.
        /// </summary>
        public required int SerialsSoFar { get; set; }

        /// <summary>
        /// The remaining quantity of 1:1 serial numbers.
        /// </summary>
        public required int SerialsRemaining { get; set; }
    }
}
