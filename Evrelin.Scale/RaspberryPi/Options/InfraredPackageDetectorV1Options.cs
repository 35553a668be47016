using Evrelin.Scale.Options.Models;
using System.Device.Gpio;

namespace Evrelin.Scale.RaspberryPi.Options
{
    /// <summary>
    /// GPIO settings for an infrared detector with one data input and one control output.
    /// </summary>
    public class InfraredPackageDetectorV1Options
    {
        /// <summary>
        /// The section name for the configuration options, used for binding in the app's configuration.
        /// </summary>
        public static string SectionName = "InfraredPackageDetectorV1";

        public ComponentMetaOptions? Meta { get; set; }

        /// <summary>
        /// Indicates whether an infrared package detector is available and should be used.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Specifies the GPIO pin number used to read data from the sensor (bit input pin).
        /// This pin is typically used to receive object detection status from the sensor.
        /// </summary>
        public int DataPin { get; set; }

        /// <summary>
        /// Specifies the GPIO pin number used to send the power up signal to the sensor (signal output pin).
        /// This pin is used to signal the sensor to capture object detection readings.
        /// </summary>
        public int ControlPin { get; set; }

        /// <summary>
        /// The value of the control pin that deactivates the sensor.
        /// </summary>
        public PinValue DefaultOffValue { get; set; }

        /// <summary>
        /// Zero counts as unset, so pin 0 cannot be used for either line. Missing configuration
        /// keys bind to 0 and therefore make this true.
        /// </summary>
        public bool IsEmpty => DataPin == 0 || ControlPin == 0;
    }
}
