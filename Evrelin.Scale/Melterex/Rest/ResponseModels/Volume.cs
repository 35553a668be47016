// Stand-in for a model of the maker's Melterex.Rest library (not served): the plainest form its users imply.
using Melterex.Enums;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a volume in a unit.
    /// </summary>
    public class Volume
    {
        /// <summary>
        /// The volume.
        /// </summary>
        public required double Value { get; set; }

        /// <summary>
        /// The unit of the volume.
        /// </summary>
        public required VolumeUnits Unit { get; set; }
    }
}
