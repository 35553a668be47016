using Evrelin.Scale.Core.Records;
using Evrelin.Scale.RaspberryPi.Enums;

namespace Evrelin.Scale.RaspberryPi.Records
{
    public partial record Vl53l1xLaserDimensionerAppSettings(Vl53l1xLaserSensorOptions xOptions, Vl53l1xLaserSensorOptions yOptions, Vl53l1xLaserSensorOptions zOptions)
    {
    }
}
