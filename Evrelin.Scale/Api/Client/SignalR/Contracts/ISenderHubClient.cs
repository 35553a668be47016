using EvnoLia.Results;
using Evrelin.Scale.Api.Client.SignalR.Delegates;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Rest.ResponseModels;
using Microsoft.AspNetCore.SignalR.Client;

namespace Evrelin.Scale.Api.Client.SignalR.Contracts;

/// <summary>
/// The device's side of the hub: what it tells the hub and what the hub asks of it.
/// </summary>
public interface ISenderHubClient
{
    HubConnection Connection { get; }

    event ReceiverHandler ReceiverJoined;
    event ReceiverHandler ReceiverLeft;
    event TareRequestHandler TareRequested;
    event ExposedOptionChangedHandler ExposedOptionChanged;
    event AccountChangedHandler AccountChanged;
    event CalibrationHandler CalibrationRequested;
    event DeviceResetRequestHandler DeviceResetRequested;
    event PowerActionRequestHandler DevicePowerActionRequested;
    event ChangeScaleUnitOfMeasurementRequestHandler ChangeScaleUnitOfMeasurementRequested;
    event ChangeDimensionerUnitOfMeasurementRequestHandler ChangeDimensionerUnitOfMeasurementRequested;
    event ChangeDimensionalFactorRequestHandler ChangeDimensionalFactorRequested;
    event DeploymentRequestHandler DeploymentRequested;
    event LogReadingRequestHandler LogReadingRequested;
    event AddImageToLoggedReadingRequestHandler AddImageToLoggedReadingRequested;
    event GotApiKeyRequestHandler GotApiKey;
    event LostApiKeyRequestHandler LostApiKey;
    event SenderDeviceActivationStatusChangedHandler DeviceActivationStatusChanged;

    Task<Result<Device>> RegisterDeviceAsync(DeviceMeta device);

    Task<Result<IEnumerable<Models.ReceiverMeta>>> ListSubscribedReceiversAsync();

    Task<Result<CensoredSimpleAccount>> GetAccountInfo(string serialNumber, string machineId);

    Task<Result> ChangeExposedOptionForDeviceAsync(string serialNumber, string machineId, bool exposed);

    Task<ValueResult<bool>> IsExposedOptionTurnedOnForDeviceAsync(string serialNumber);

    Task<Result> RemoveDeviceFromAccountAsync(string serialNumber, string machineId);

    Task<Result> GotWeightAsync(string serialNumber, Weight reading);

    Task<Result> GotDimensionsAsync(string serialNumber, Dimensions reading);

    Task<Result> GotDimensionalWeightAsync(string serialNumber, DimensionalWeight dimensionalWeight);

    Task<Result> TareCalculatingAsync(string serialNumber);

    Task<Result> TareCalculatedAsync(string serialNumber, Weight tare);

    Task<Result> DeviceCalibratingAsync(string serialNumber);

    Task<Result> DeviceCalibratedAsync(string serialNumber, bool? success = null, string error = null);

    Task<Result> PackageDetectionAsync(string serialNumber, bool packageDetected);

    Task<Result> PackageDetectorInterruptedAsync(string serialNumber, UnhandledException exception);

    Task<Result> ScaleInterruptedAsync(string serialNumber, UnhandledException exception);

    Task<Result> DimensionerInterruptedAsync(string serialNumber, UnhandledException exception);
}
