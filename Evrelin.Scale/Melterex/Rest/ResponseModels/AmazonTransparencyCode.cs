namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an Amazon 2D barcode.
    /// </summary>
    public class AmazonTransparencyCode
    {
        /// <summary>
        /// The order ID.
        /// </summary>
        public required int OrderId { get; set; }

        /// <summary>
        /// The product ID.
        /// </summary>
        public required string ProductId { get; set; }

        /// <summary>
        /// The code.
        /// </summary>
        public required string TransparencyCode { get; set; }
    }
}
