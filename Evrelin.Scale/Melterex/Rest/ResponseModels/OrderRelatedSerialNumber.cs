namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents the relationship between order serial numbers and product serial numbers.
    /// </summary>
    public class OrderRelatedSerialNumber
    {
        /// <summary>
        /// The order serial number.
        /// </summary>
        public required OrderSerialNumber OrderSerial { get; set; }

        /// <summary>
        /// The product serial number.
        /// </summary>
        public required ProductSerialNumber ProductSerial { get; set; }
    }
}
