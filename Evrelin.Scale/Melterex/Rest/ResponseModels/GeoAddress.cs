using System.ComponentModel.DataAnnotations;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a geographic location.
    /// </summary>
    public class GeoAddress
    {
        /// <summary>
        /// The country code.
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// The city
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// The region/state.
        /// </summary>
        public string Region { get; set; }
    }
}
