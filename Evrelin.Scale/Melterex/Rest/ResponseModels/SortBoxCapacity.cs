using Melterex.Enums;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a sort box capacity with its volume and unit of measure.
    /// </summary>
    public class SortBoxCapacity
    {
        /// <summary>
        /// The id of the sorting box capacity.
        /// </summary>
        public required int Id { get; set; }

        /// <summary>
        /// The name of the sorting box capacity.
        /// </summary>
        public required string DisplayName { get; set; }

        /// <summary>
        /// The volume of the sorting box capacity.
        /// </summary>
        public required double Volume { get; set; }

        /// <summary>
        /// The unit of measurement of the sorting box capacity volume.
        /// </summary>
        public required VolumeUnits VolumeUnit { get; set; }
    }
}
