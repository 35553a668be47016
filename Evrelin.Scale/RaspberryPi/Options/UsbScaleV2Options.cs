using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Models;

namespace Evrelin.Scale.RaspberryPi.Options
{
    /// <summary>
    /// Represents the configuration options for an USB industrial scale .
    /// </summary>
    public class UsbScaleV2Options : CommonScaleOptions<Weight>
    {
        /// <summary>
        /// The section name for the configuration options, used for binding in the app's configuration.
        /// </summary>
        public static string SectionName = "UsbScaleV2";

        /// <summary>
        /// Some scales do not support calibration
        /// </summary>
        public bool SupportsCalibration { get; set; }

        /// <summary>
        /// Gets a value indicating whether the current scale is calibrated.
        /// </summary>
        /// <remarks>This property returns <see langword="null"/> if the scale does not support
        /// calibration. If calibration is supported, it returns <see langword="true"/> when a raw base
        /// weight is set, and <see langword="false"/> otherwise.</remarks>
        public override bool? IsCalibrated
        {
            get
            {
                // Tri-state: null means calibration does not apply. False means it applies but no
                // raw base weight is set yet.
                return SupportsCalibration
                    ? RawBaseWeight is not null
                    : null;
            }
        }

        /// <summary>
        /// Retrieves the raw base weight of the scale, as a record, but only when the scale supports calibration.
        /// </summary>
        public Core.Records.Weight? RawBaseWeightIfApplicable
        {
            get
            {
                // Null both when calibration is unsupported and when no base weight is set. Use
                // IsCalibrated to tell the two cases apart.
                return SupportsCalibration
                    ? RawBaseWeight?.ToRecord()
                    : null;
            }
        }
    }
}
