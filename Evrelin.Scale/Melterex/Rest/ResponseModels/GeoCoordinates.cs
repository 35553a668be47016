using System.ComponentModel.DataAnnotations;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a point in space.
    /// </summary>
    public class GeoCoordinates
    {
        /// <summary>
        /// The latitude.
        /// </summary>
        public double? Latitude { get; set; }

        /// <summary>
        /// The longitude.
        /// </summary>
        public double? Longitude { get; set; }
    }
}
