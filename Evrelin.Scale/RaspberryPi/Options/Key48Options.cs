using Evrelin.Scale.Options.Extensions;

namespace Evrelin.Scale.RaspberryPi.Options
{
    /// <summary>
    /// Represents the configuration options for an 48-Bit Hardware Encryption Key connected via GPIO.
    /// </summary>
    public class Key48Options
    {
        /// <summary>
        /// The section name for the configuration options, used for binding in the app's configuration.
        /// </summary>
        public static string SectionName = "Key48";

        /// <summary>
        /// Specifies the GPIO pin number used to read data from the device (bit input pin).
        /// This pin is typically used to receive data from the device.
        /// </summary>
        public int DataPin { get; set; }

        /// <summary>
        /// Specifies the GPIO pin number used to send the clock signal to the device (signal output pin).
        /// This pin is used to signal the device to capture data.
        /// </summary>
        public int ClockPin { get; set; }

        /// <summary>
        /// Specifies the GPIO pin number used to send the latch signal to the device (signal output pin).
        /// This pin is used to signal the device to capture data.
        /// </summary>
        public int LdaPin { get; set; }
    }
}
