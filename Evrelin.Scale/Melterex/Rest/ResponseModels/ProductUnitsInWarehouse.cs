namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents units of a product in stock.
    /// </summary>
    public class ProductUnitsInWarehouse
    {
        /// <summary>
        /// The number of units in stock (physical) and not reserved.
        /// </summary>
        public required int Available { get; set; }

        /// <summary>
        /// The number of units in stock (physical), which may be reserved for fulfillment.
        /// </summary>
        public required int Physical { get; set; }

        /// <summary>
        /// The number of physical units in stock which are reserved for outbound fulfillment orders.
        /// </summary>
        public required int Reserved { get; set; }
    }
}
