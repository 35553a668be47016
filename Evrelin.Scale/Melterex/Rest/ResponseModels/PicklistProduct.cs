using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a product within a picklist.
    /// </summary>
    public class PicklistProduct
    {
        /// <summary>
        /// The unique ID of the product.
        /// </summary>
        public required string ProductId { get; set; }

        /// <summary>
        /// The product's name as displayed to the customer.
        /// </summary>
        public required string ProductName { get; set; }

        /// <summary>
        /// The total quantity of the product's units.
        /// </summary>
        public required int Units { get; set; }

        /// <summary>
        /// The quantity of the product's units which have been picked.
        /// </summary>
        public required int UnitsPicked { get; set; }

        /// <summary>
        /// The product's UPC.
        /// </summary>
        public required string Upc { get; set; }

        /// <summary>
        /// The purchaser defined for this product (if any).
        /// </summary>
        public required string Purchaser { get; set; }

        /// <summary>
        /// The quantity of the product that is available in-stock and not reserved for other orders.
        /// </summary>
        public required int InventoryAvailableQty { get; set; }

        /// <summary>
        /// The unique IDs of the orders with a single item.
        /// </summary>
        public required IEnumerable<int> SingleItemOrderIds { get; set; }

        /// <summary>
        /// The unique IDs of the orders with multiple items.
        /// </summary>
        public required IEnumerable<int> MultiItemOrderIds { get; set; }
    }
}
