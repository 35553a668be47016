using System.Collections.Generic;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a product.
    /// </summary>
    public class Product
    {
        /// <summary>
        /// The unique ID of the product, aka its SKU.
        /// </summary>
        public required string Sku { get; set; }

        /// <summary>
        /// The product's name as displayed to the customer.
        /// </summary>
        public required string ProductName { get; set; }

        /// <summary>
        /// The parent's SKU if this is a kit or shadow product.
        /// </summary>
        public required string ParentSku { get; set; }

        /// <summary>
        /// Indicates whether this product was manually marked as a shadow.
        /// </summary>
        public required bool IsShadow { get; set; }

        /// <summary>
        /// The product's UPC.
        /// </summary>
        public required string Upc { get; set; }

        /// <summary>
        /// The product's EAN.
        /// </summary>
        public required string Ean { get; set; }

        /// <summary>
        /// The product's GTIN.
        /// </summary>
        public required string Gtin { get; set; }

        /// <summary>
        /// The product's ASIN.
        /// </summary>
        public required string Asin { get; set; }

        /// <summary>
        /// The product's FBA SKU.
        /// </summary>
        public required string FbaSku { get; set; }

        /// <summary>
        /// The product's master SKU code.
        /// </summary>
        public required string MasterSku { get; set; }

        /// <summary>
        /// The product's manufacturer SKU code.
        /// </summary>
        public required string ManufacturerSku { get; set; }

        /// <summary>
        /// Collection of all ITF-14's (Master Cartons) that this item is included in.
        /// </summary>
        public required IEnumerable<ProductITF14> ITF14s { get; set; }

        /// <summary>
        /// The alternative SKU codes.
        /// </summary>
        public required IEnumerable<string> Aliases { get; set; }

        /// <summary>
        /// The unique IDs of shadow products that are associated with this product.
        /// </summary>
        public required IEnumerable<string> Shadows { get; set; }

        /// <summary>
        /// The product's default image URL.
        /// </summary>
        public required string DefaultImageUrl { get; set; }

        /// <summary>
        /// The product's location notes.
        /// </summary>
        public required string LocationNotes { get; set; }

        /// <summary>
        /// Indicates whether this product requires a serial number.
        /// </summary>
        public required bool RequiresSerialNumber { get; set; }

        /// <summary>
        /// Indicates whether it is a digital product for which physical USA sales taxes will not be collected.
        /// </summary>
        public required bool IsDigital { get; set; }

        /// <summary>
        /// Returns the product's code followed by name.
        /// </summary>
        /// <returns>The code and name of the product.</returns>
        public override string ToString()
        {
            // Example: Sku "A1" and ProductName "Mug" give "Product 'A1' with name 'Mug'". Only
            // these two fields appear. ProductByBarcodeMatch inherits this override, so its
            // BarcodeKind and ProductUnits never show in the text. Null values concatenate as
            // empty strings, so a product with neither set prints "Product '' with name ''"
            // instead of throwing.
            return "Product '" + Sku + "' with name '" + ProductName + "'";
        }
    }
}
