/*
 * Converts mutable bound sensor settings into the immutable Vl53l1xLaserSensorOptions record, one
 * field each.
 */
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.RaspberryPi.Records;

namespace Evrelin.Scale.RaspberryPi.Extensions
{
    public static class LaserDimensionerV1SensorOptionsExtensions
    {
        public static Vl53l1xLaserSensorOptions ToRecord(this LaserDimensionerV1SensorOptions options)
        {
            // Arguments are positional, so their order must match the record's constructor
            // parameters.
            return new Vl53l1xLaserSensorOptions(
                options.ControlPin,
                options.SensorAddress,
                options.MeasuringMode,
                options.TimeBudget,
                options.TimeToLive,
                options.RegionCenter,
                options.RegionSizeX,
                options.RegionSizeY
           );
        }
    }
}
