using Evrelin.Scale.RaspberryPi.Enums;

namespace Evrelin.Scale.RaspberryPi.Records
{
    /// <summary>
    /// Represents the configuration for a single VL53L1X laser distance sensor.
    /// This record defines the GPIO pin, I2C address, sampling method, and ranging parameters.
    /// Suitable for initializing and controlling the VL53L1X via hardware abstraction layers or scripts.
    /// </summary>
    /// <param name="ControlPin">Gets the sensor's interrupt (int) pin number.</param>
    /// <param name="SensorAddress">Gets the I2C address of the sensor in hexadecimal format (e.g., "29").</param>
    /// <param name="MeasuringMode">Gets the method used to collect readings, based on <see cref="Evrelin.Scale.RaspberryPi.Enums.LaserSensorMeasuringMode"/>.</param>
    /// <param name="TimeBudget">Gets the ranging time budget in milliseconds – typically between 1ms and 200ms.</param>
    /// <param name="TimeToLive">Gets the sampling timeout in milliseconds (e.g., 1000 for 1 second).</param>
    /// <param name="RegionCenter">Gets the SPAD region center (ROI) configuration value (e.g., 167).</param>
    /// <param name="RegionSizeX">Gets the SPAD region size in the X dimension (e.g., 8).</param>
    /// <param name="RegionSizeY">Gets the SPAD region size in the Y dimension (e.g., 8).</param>
    public sealed record Vl53l1xLaserSensorOptions(
        int ControlPin,
        string SensorAddress,
        LaserSensorMeasuringMode MeasuringMode,
        int TimeBudget,
        int TimeToLive,
        int RegionCenter,
        int RegionSizeX,
        int RegionSizeY);
}
