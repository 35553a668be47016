/*
 * Contract for a calibration service that reports errors, steps and remaining time through events
 * and returns a sequence of boolean results.
 */
namespace Evrelin.Scale.Services.Contracts;

public interface IDeviceCalibrationService
{
    event EventHandler<string>? ErrorEncountered;
    event EventHandler<string>? StepChanged;
    event EventHandler<TimeSpan>? SecondsRemainingChanged;
    Task<IEnumerable<bool>> PerformCalibrationAsync(CancellationToken cancellationToken = default);
}
