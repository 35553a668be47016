using System;
using System.ComponentModel.DataAnnotations;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents the physical location (coordinates) and geographic location (address) of a client.
    /// </summary>
    public class GeoLocation
    {
        /// <summary>
        /// The physical location.
        /// </summary>
        public GeoCoordinates Coordinates { get; set; }

        /// <summary>
        /// The geographic location.
        /// </summary>
        public GeoAddress Address { get; set; }

        /// <summary>
        /// The IP address of the client.
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// The time (UTC) when the address was reported.
        /// </summary>
        public DateTime TimestampUtc { get; set; }
    }
}
