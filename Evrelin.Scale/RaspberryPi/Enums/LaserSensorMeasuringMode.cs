/*
 * The lower-case members need @ because short and long are C# keywords.
 */
namespace Evrelin.Scale.RaspberryPi.Enums
{
    public enum LaserSensorMeasuringMode
    {
        @short = 0,
        @long = 1
    }
}
