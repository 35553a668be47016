using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi.Enums;
using System.Device.Gpio;

namespace Evrelin.Scale.RaspberryPi.Options
{
    /// <summary>
    /// Represents the configuration options for an ADS-based industrial scale connected via GPIO.
    /// This class defines the required settings for initializing and calibrating the scale, including pin numbers and the appropriate gain setting.
    /// </summary>
    public class AdsScaleV2Options : CommonScaleOptionsBase
    {
        /// <summary>
        /// The section name for the configuration options, used for binding in the app's configuration.
        /// </summary>
        public static string SectionName = "AdsScaleV2";

        /// <summary>
        /// Specifies the GPIO pin number used to read data from the scale (bit input pin).
        /// This pin is typically used to receive weight data from the scale's sensor.
        /// </summary>
        public int DataPin { get; set; }

        /// <summary>
        /// Specifies the GPIO pin number used to send the clock signal to the scale (signal output pin).
        /// This pin is used to signal the scale to capture weight readings.
        /// </summary>
        public int ClockPin { get; set; }

        /// <summary>
        /// Calibration parameter that must be tuned to each scale, ensuring the raw value matches the actual weight reading
        /// </summary>
        public double RawToGramsCoefficient { get; set; }

        /// <summary>
        /// Specifies the fraction of outlier readings considered acceptable, where 11% means that 5.5% of the lowest and 5.5% of the highest readings are discarded.
        /// </summary>
        public double OutlierReadingsMiddlePercentage { get; set; }

        /// <summary>
        /// Defines the number of past readings used for moving average calculation, including the current one.
        /// </summary>
        public int MovingAverageStepsBack { get; set; }

        /// <summary>
        /// Defines whether to remove gram accuracy on the readings.
        /// </summary>
        public bool RemoveGramPrecision { get; set; }

        /// <summary>
        /// Specifies the gain to be used when interacting with the scale.
        /// Must be one of the values: 2/3, 1, 2, 4, 8, 16, 32, 64, 128.
        /// The gain setting is crucial and cannot be empty or null.
        /// </summary>
        public Gain Gain { get; set; } = Gain.Times64;

        /// <summary>
        /// The scale is calibrated once its raw base weight (the raw reading of the empty plate) is known.
        /// </summary>
        public override bool? IsCalibrated => RawBaseWeight is not null;
    }
}
