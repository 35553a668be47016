using Melterex.Enums;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a payload containing product details and barcode matching information.
    /// </summary>
    public class ProductByBarcodeMatch : Product
    {
        /// <summary>
        /// The type of barcode matched.
        /// </summary>
        public required BarcodeKind BarcodeKind { get; set; }

        /// <summary>
        /// The product units contained in a matched barcode. In most cases this will be 1, in some rare cases like primes boxes it could be more.
        /// </summary>
        public required int ProductUnits { get; set; }
    }
}
