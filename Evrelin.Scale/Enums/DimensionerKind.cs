/*
 * Dimensioner sensor kinds; Unknown is 0 and therefore the default value.
 */
namespace Evrelin.Scale.Enums
{
    public enum DimensionerKind
    {
        Unknown,
        UltrasonicHCSR04,
        LaserVL53L1X,
        EXTERNAL_DeWalt,
        EXTERNAL_JRT
    }
}
