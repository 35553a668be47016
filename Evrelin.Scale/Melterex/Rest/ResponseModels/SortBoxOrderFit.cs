using Melterex.Enums;

namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a sort box order fit summary.
    /// </summary>
    public class SortBoxOrderFit
    {
        /// <summary>
        /// The capacity of the sort box.
        /// </summary>
        public required Volume SortBoxCapacity { get; set; }

        /// <summary>
        /// The required volume for the order that can be practically packed into the sort box capacity.
        /// </summary>
        public required Volume OrderVolume { get; set; }

        /// <summary>
        /// The required volume for the order items that have unspecified volume, or their volume is not set.
        /// </summary>
        public required Volume PartialOrderVolume { get; set; }

        /// <summary>
        /// The total required volume for the order required for fulfillment.
        /// </summary>
        public required Volume Reserved { get; set; }

        /// <summary>
        /// The remaining volume required in a sort box for the order to fit.
        /// </summary>
        public required Volume Remaining { get; set; }

        /// <summary>
        /// The missing volume required in a sort box for the order to fit after all remaining volume was allocated to the sort box.
        /// </summary>
        public required Volume Shortage { get; set; }

        /// <summary>
        /// Indicates whether the total order volume may fit the capacity of the sort box after it has been practically packed.
        /// </summary>
        public required bool CanFit { get; set; }
    }
}
