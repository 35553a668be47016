using System;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an item of an order item bundle.
    /// </summary>
    public class BundleItem
    {
        /// <summary>
        /// The unique ID of the product.
        /// </summary>
        public required string ProductId { get; set; }

        /// <summary>
        /// The quantity of the product in the bundle.
        /// </summary>
        public required int Qty { get; set; }

        /// <summary>
        /// The replacement options.
        /// </summary>
        public required BundleItemReplacement Replacement { get; set; }

        /// <summary>
        /// Returns a string representation of the bundle item.
        /// </summary>
        /// <returns>The bundle item.</returns>
        public override string ToString()
        {
            // With no replacement this prints quantity and product, e.g. Qty 2 of "A1" gives "2 x
            // A1". With one, only the replacement's ProductId is appended, in quotes.
            return Replacement == null
                ? String.Format("{0} x {1}", Qty, ProductId)
                : String.Format("{0} x {1} (Replaced with '{2}')", Qty, ProductId, Replacement.ProductId);
        }
    }
}
