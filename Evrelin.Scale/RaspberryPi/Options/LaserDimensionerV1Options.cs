using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi.Enums;

namespace Evrelin.Scale.RaspberryPi.Options
{
    /// <summary>
    /// Represents the configuration options for laser dimensioning hardware connected via GPIO and I2C.
    /// Includes setup for initialization scripts and parameters for multiple VL53L1X laser measurement sensors used in spatial height profiling.
    /// </summary>
    public class LaserDimensionerV1Options
    {
        /// <summary>
        /// The section name for the configuration options, used for binding in the app's configuration.
        /// </summary>
        public static string SectionName = "LaserDimensionerV1";

        /// <summary>
        /// Null when the configuration section has no Meta entry.
        /// </summary>
        public ComponentMetaOptions? Meta { get; set; }

        /// <summary>
        /// The file path to the bash script responsible for initializing the VL53L1X sensors by setting unique I2C addresses.
        /// This script is typically executed before running the laser dimensioning process.
        /// </summary>
        public string InitBashScriptPath { get; set; } = string.Empty;

        public string CppAppPath { get; set; } = string.Empty;

        #region Sensor Configuration
        /// <summary>
        /// Gets or sets the configuration options for the X-axis laser sensor of the VL53L1X device.
        /// Includes GPIO pin, I2C address, measuring mode, and timing parameters.
        /// </summary>
        public LaserDimensionerV1SensorOptions X { get; set; } = new();

        /// <summary>
        /// Gets or sets the configuration options for the Y-axis laser sensor of the VL53L1X device.
        /// Includes GPIO pin, I2C address, measuring mode, and timing parameters.
        /// </summary>
        public LaserDimensionerV1SensorOptions Y { get; set; } = new();

        /// <summary>
        /// Gets or sets the configuration options for the Z-axis laser sensor of the VL53L1X device.
        /// Includes GPIO pin, I2C address, measuring mode, and timing parameters.
        /// </summary>
        public LaserDimensionerV1SensorOptions Z { get; set; } = new();
        #endregion
    }

    /// <summary>
    /// Per-axis settings, converted by ToRecord into Vl53l1xLaserSensorOptions for the sensor
    /// process.
    /// </summary>
    public class LaserDimensionerV1SensorOptions
    {
        #region Sensor Configuration

        /// <summary>
        /// Per the record docs, the sensor's interrupt pin. It binds to 0 when omitted.
        /// </summary>
        public int ControlPin { get; set; }

        /// <summary>
        /// The I2C address that each sensor will respond to AFTER initialization script is ran.
        /// </summary>
        public string SensorAddress { get; set; } = string.Empty;

        /// <summary>
        /// Selects how readings are collected. Values come from LaserSensorMeasuringMode.
        /// </summary>
        public LaserSensorMeasuringMode MeasuringMode { get; set; }

        /// <summary>
        /// Ranging time budget in milliseconds, typically between 1 and 200.
        /// </summary>
        public int TimeBudget { get; set; }

        /// <summary>
        /// Sampling timeout in milliseconds, for example 1000 for one second.
        /// </summary>
        public int TimeToLive { get; set; }

        /// <summary>
        /// SPAD region-of-interest center value, for example 167.
        /// </summary>
        public int RegionCenter { get; set; }

        /// <summary>
        /// SPAD region width, for example 8. RegionSizeY is the matching height.
        /// </summary>
        public int RegionSizeX { get; set; }

        public int RegionSizeY { get; set; }
        #endregion
    }
}
