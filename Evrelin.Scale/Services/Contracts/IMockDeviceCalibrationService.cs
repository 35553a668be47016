namespace Evrelin.Scale.Services.Contracts;

public interface IMockDeviceCalibrationService : IDeviceCalibrationService
{
}
