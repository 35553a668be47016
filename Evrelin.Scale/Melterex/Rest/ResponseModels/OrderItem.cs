using System;
using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an item that has been purchased.
    /// </summary>
    public class OrderItem
    {
        /// <summary>
        /// The unique ID of the product.
        /// </summary>
        public required string ProductId { get; set; }

        /// <summary>
        /// The product's name as displayed to the customer.
        /// </summary>
        public required string DisplayName { get; set; }

        /// <summary>
        /// The quantity purchased.
        /// </summary>
        public required int Qty { get; set; }

        /// <summary>
        /// The quantity that has been picked regarding the order item.
        /// </summary>
        public required int QtyPicked { get; set; }

        /// <summary>
        /// Indicates whether the product requires Amazon transparency code.
        /// </summary>
        public required bool RequiresAmazonTransparencyCode { get; set; }

        /// <summary>
        /// The items of the bundle (if the product is a bundle).
        /// </summary>
        public required IEnumerable<BundleItem> BundleItems { get; set; }

        /// <summary>
        /// If the order item is replaced, this property informs of the original product.
        /// </summary>
        public required OrderItemReplacement Replacement { get; set; }

        /// <summary>
        /// Returns a string representation of the order item.
        /// </summary>
        /// <returns>The order item.</returns>
        public override string ToString()
        {
            // Same format as BundleItem.ToString. Qty 3 of "A1" gives "3 x A1", and with a
            // replacement of "B2" it gives "3 x A1 (Replaced with 'B2')". QtyPicked, DisplayName
            // and BundleItems are left out, so the text never shows picking progress or bundle
            // contents.
            return Replacement == null
                ? String.Format("{0} x {1}", Qty, ProductId)
                : String.Format("{0} x {1} (Replaced with '{2}')", Qty, ProductId, Replacement.ProductId);
        }
    }
}
