namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents volume properties for a product.
    /// </summary>
    public class ProductVolume
    {
        /// <summary>
        /// The product quantity.
        /// </summary>
        public required int Quantity {  get; set; }

        /// <summary>
        /// The volume of the product in net weight.
        /// </summary>
        public required Volume Net {  get; set; }

        /// <summary>
        /// The volume of the product in shipping weight.
        /// </summary>
        public required Volume Shipping {  get; set; }
    }
}
