/*
 * Choices of what to reset, stored as a byte; Team is 0 and therefore the default.
 */
namespace Evrelin.Scale.Enums
{
    public enum ResetOptions : byte
    {
        Team,
        UserPreferences,
        HardwareCalibration
    }
}
