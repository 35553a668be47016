using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents products sorted stats.
    /// </summary>
    public class ProductSortingStats
    {
        /// <summary>
        /// The total of product units sorted.
        /// </summary>
        public required int Units { get; set; }

        /// <summary>
        /// The total of unique SKUs sorted.
        /// </summary>
        public required int Products { get; set; }

        /// <summary>
        /// Dictionary of the products sorted in descending order based on quantity.
        /// </summary>
        public required IDictionary<string, int> MostSorted { get; set; }
    }
}
