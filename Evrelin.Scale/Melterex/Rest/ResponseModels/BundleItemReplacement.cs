namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a scanned product which substitutes a bundle item.
    /// </summary>
    public class BundleItemReplacement
    {
        /// <summary>
        /// The original product ID.
        /// </summary>
        public required string OriginalProductId { get; set; }

        /// <summary>
        /// The product ID.
        /// </summary>
        public required string ProductId { get; set; }

        /// <summary>
        /// Returns a string representation of the bundle item replacement.
        /// </summary>
        /// <returns>The bundle item replacement.</returns>
        public override string ToString()
        {
            // Example: ProductId "B2" standing in for "A1" gives "B2 (Replacement of 'A1')". A
            // null ID is concatenated as an empty string rather than throwing.
            return ProductId + " (Replacement of '" + OriginalProductId + "')";
        }
    }
}
