namespace Evrelin.Scale.Services.Contracts;

public interface IRealDeviceCalibrationService : IDeviceCalibrationService
{
}
