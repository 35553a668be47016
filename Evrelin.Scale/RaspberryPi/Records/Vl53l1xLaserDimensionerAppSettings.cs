namespace Evrelin.Scale.RaspberryPi.Records
{
    /// <summary>
    /// Represents the application-level configuration settings for VL53L1X laser dimensioners across X, Y, and Z axes.
    /// This record encapsulates the individual sensor configurations used to initialize and control
    /// the laser-based distance measurement hardware via the Raspberry Pi.
    /// </summary>
    /// <param name="X">
    /// The sensor configuration for the X-axis laser dimensioner, including GPIO control pin,
    /// I2C address, measurement mode, and timing parameters.
    /// </param>
    /// <param name="Y">
    /// The sensor configuration for the Y-axis laser dimensioner.
    /// </param>
    /// <param name="Z">
    /// The sensor configuration for the Z-axis laser dimensioner.
    /// </param>
    public sealed record Vl53l1xLaserDimensionerAppSettings(
        Vl53l1xLaserSensorOptions X,
        Vl53l1xLaserSensorOptions Y,
        Vl53l1xLaserSensorOptions Z);
}
