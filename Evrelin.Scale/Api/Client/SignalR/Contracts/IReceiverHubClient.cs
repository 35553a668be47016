using EvnoLia.Results;
using Evrelin.Scale.Api.Client.SignalR.Delegates;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Rest.ResponseModels;
using Microsoft.AspNetCore.SignalR.Client;

namespace Evrelin.Scale.Api.Client.SignalR.Contracts;

/// <summary>
/// A watcher's side of the hub: what it asks of devices and what the hub tells it about them.
/// </summary>
public interface IReceiverHubClient
{
    HubConnection Connection { get; }

    event WeightHandler GotWeight;
    event DimensionsHandler GotDimensions;
    event DimensionalWeightHandler GotDimensionalWeight;
    event DeviceHandler DeviceFound;
    event DeviceHandler DeviceLost;
    event DeviceHandler DeviceAddedToAccount;
    event DeviceHandler DeviceRemovedFromAccount;
    event TareCalculatingHandler TareCalculating;
    event WeightHandler TareCalculated;
    event CalibrationHandler DeviceCalibrating;
    event CalibrationResultHandler DeviceCalibrated;
    event PackageDetectionHandler PackageDetection;
    event ExceptionHandler PackageDetectorInterrupted;
    event ExceptionHandler ScaleInterrupted;
    event ExceptionHandler DimensionerInterrupted;
    event ExposedOptionChangedHandler ExposedOptionChanged;
    event DeviceActivationStatusChangedHandler DeviceActivationStatusChanged;
    event OtherReceiversHandler AnotherReceiverJoined;
    event OtherReceiversHandler AnotherReceiverLeft;
    event OtherReceiversHandler AnyReceiverJoined;
    event OtherReceiversHandler AnyReceiverLeft;

    Task<Result> TareAsync(string serialNumber);

    Task<Result> CalibrateAsync(string serialNumber);

    Task<Result> ResetAsync(string serialNumber, IEnumerable<ResetOptions> resetOptions);

    Task<Result> PowerAsync(string serialNumber, PowerLevel powerLevel);

    Task<Result> ChangeScaleUnitOfMeasurementAsync(string serialNumber, WeightUnits unit);

    Task<Result> ChangeDimensionerUnitOfMeasurementAsync(string serialNumber, DimensionUnits unit);

    Task<Result> ChangeDimensionalFactorAsync(string serialNumber, DimensionalFactor dimensionalFactor);

    Task<Result<IEnumerable<Models.ReceiverMeta>>> ListSubscribedReceiversAsync(string serialNumber);

    Task<Result<IEnumerable<Device>>> ListDevicesInAccountAsync();

    Task<Result<IEnumerable<Device>>> ListPublicDevicesAsync();

    Task<Result<Device>> FindDeviceBySerialNumberAsync(string serialNumber);

    Task<Result<DeviceState>> GetLastDeviceStateBySerialNumberAsync(string serialNumber);

    Task<Result> SubscribeAsync(string serialNumber, Core.Records.ReceiverMeta receiver);

    Task<Result> UnsubscribeAsync(string serialNumber);
}
