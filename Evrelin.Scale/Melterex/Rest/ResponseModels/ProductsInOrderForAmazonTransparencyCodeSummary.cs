using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a summary of products that require an Amazon transparency code.
    /// </summary>
    public class ProductsInOrderForAmazonTransparencyCodeSummary
    {
        /// <summary>
        /// The total quantity of units.
        /// </summary>
        public int TotalUnits { get; set; }

        /// <summary>
        /// The Amazon transparency codes.
        /// </summary>
        public required IEnumerable<string> Codes { get; set; }

        /// <summary>
        /// The quantity of 2D barcodes that have been scanned.
        /// </summary>
        public int CodesSoFar { get; set; }

        /// <summary>
        /// The quantity of 2D barcodes remaining to be scanned.
        /// </summary>
        public int CodesRemaining { get; set; }

        /// <summary>
        /// Kit metadata, when the order item requires special quantities of 2D barcodes.
        /// </summary>
        public required IEnumerable<KitMeta> Kits { get; set; }
    }
}
