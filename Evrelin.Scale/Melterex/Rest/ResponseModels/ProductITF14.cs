namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents an ITF-14 (Master Carton).
    /// </summary>
    public class ProductITF14
    {
        /// <summary>
        /// The unique ID, aka the ITF-14 code.
        /// </summary>
        public required string Itf14 { get; set; }

        /// <summary>
        /// The UPC of the ITF-14 (Master Carton) code.
        /// </summary>
        public required string Upc {  get; set; }

        /// <summary>
        /// The quantity of the quantity product associated with this ITF14.
        /// </summary>
        public required int Qty {  get; set; }
    }
}
