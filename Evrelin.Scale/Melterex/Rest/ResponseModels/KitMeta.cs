namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents the metadata of an amazon kit.
    /// </summary>
    public class KitMeta
    {
        /// <summary>
        /// The Product ID of the parent kit.
        /// </summary>
        public required string KitParentProductId { get; set; }

        /// <summary>
        /// The total quantity of units in the kit.
        /// </summary>
        public required int UnitsOfKit { get; set; }

        /// <summary>
        /// The total quantity of units that are in the kit.
        /// </summary>
        public required int UnitsPerKit { get; set; }

        /// <summary>
        /// The total quantity of 2D codes that have been scanned for this kit.
        /// </summary>
        public required int CodesSoFar { get; set; }

        /// <summary>
        /// The total quantity of 2D codes remaining to be scanned for this kit.
        /// </summary>
        public required int CodesRemaining { get; set; }
    }
}
