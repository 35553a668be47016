namespace Melterex.Rest.ResponseModels
{
    /// <summary>
    /// Represents a partial volume and its units of measurement and multiplier.
    /// </summary>
    public class PartialVolume
    {
        /// <summary>
        /// The volume.
        /// </summary>
        public required Volume Volume { get; set; }

        /// <summary>
        /// Indicates whether the volume being reported could be partial (if some products are unspecified or their volume is unset).
        /// </summary>
        public required bool IsPartial { get; set; }
    }
}
