using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;

namespace Evrelin.Scale.RaspberryPi.Options
{
    /// <summary>
    /// Represents the configuration options for an ultrasonic dimensioner (HC_SR04) connected via GPIO.
    /// This class defines the required settings for initializing and integration with the ultrasonic dimensioner, including pin numbers.
    /// </summary>
    public class UltrasonicDimensionerV1Options
    {
        /// <summary>
        /// The section name for the configuration options, used for binding in the app's configuration.
        /// </summary>
        public static string SectionName = "UltrasonicDimensionerV1";

        /// <summary>
        /// Null when the section has no Meta entry. Each pin below binds to 0 when omitted. The
        /// three echo pins are separate inputs for width, depth and height, all driven by one
        /// trigger.
        /// </summary>
        public ComponentMetaOptions? Meta { get; set; }

        /// <summary>
        /// Specifies the GPIO pin number used to send the trigger signal to the dimensioner (signal output pin).
        /// </summary>
        public int TriggerPin { get; set; }

        /// <summary>
        /// Specifies the GPIO pin number used to read the output data from the dimensioner about the width (data input).
        /// This pin is typically used to receive data from the dimensioner.
        /// </summary>
        public int EchoXPin { get; set; }

        /// <summary>
        /// Specifies the GPIO pin number used to read the output data from the dimensioner about the depth (data input).
        /// This pin is typically used to receive data from the dimensioner.
        /// </summary>
        public int EchoYPin { get; set; }

        /// <summary>
        /// Specifies the GPIO pin number used to read the output data from the dimensioner about the height (data input).
        /// This pin is typically used to receive data from the dimensioner.
        /// </summary>
        public int EchoZPin { get; set; }
    }
}
