/*
 * Contract for three reset actions: team, user preferences and hardware calibration.
 */
namespace Evrelin.Scale.Common.Contracts;

public interface IDeviceResetService
{
    Task ResetTeamAsync();
    Task ResetUserPreferencesAsync();
    Task ResetHardwareCalibrationAsync();
}
