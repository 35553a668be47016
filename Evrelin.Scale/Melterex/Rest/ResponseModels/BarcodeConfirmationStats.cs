namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents the barcode confirmations among the units sorted.
    /// </summary>
    public class BarcodeConfirmationStats
    {
        /// <summary>
        /// The quantity of a order item that is confirmed by barcode.
        /// </summary>
        public required int Confirmations { get; set; }

        /// <summary>
        /// The total quantity of the units sorted.
        /// </summary>
        public required int UnitsSorted { get; set; }
    }
}
