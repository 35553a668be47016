/*
 * Wraps a SignalR HubConnection for a sending device and works in two directions. Outgoing calls
 * invoke a named hub method and turn the server's RestResult reply into a Result or ValueResult.
 * Incoming server messages are registered once, in the constructor, and raised again as .NET
 * events. Domain records such as weights, dimensions and exceptions go through
 * DomainToRequestMapper before sending. Receiver payloads are converted with ToRecord before their
 * events fire. The constructor registers handlers but does not start the connection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.AspNetCore.SignalR.Client;

using Evrelin.Scale.Api.Client.SignalR.Contracts;
using Evrelin.Scale.Api.Client.SignalR.Delegates;
using Evrelin.Scale.Api.Client.SignalR.Extensions;
using Evrelin.Scale.Api.Client.SignalR.Mapping;
using Evrelin.Scale.Api.Client.SignalR.Models;
using Evrelin.Scale.Core.Common.Records;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Rest.ResponseModels;

using EvnoLia.Results;

using DeviceMeta = Evrelin.Scale.Core.Records.DeviceMeta;
using DimensionalWeight = Evrelin.Scale.Core.Records.DimensionalWeight;
using Dimensions = Evrelin.Scale.Core.Records.Dimensions;
using ReceiverMeta = Evrelin.Scale.Api.Client.SignalR.Models.ReceiverMeta;
using UnhandledException = Evrelin.Scale.Core.Records.UnhandledException;
using Weight = Evrelin.Scale.Core.Records.Weight;

namespace Evrelin.Scale.Api.Client.SignalR.Concrete;

public class SenderHubClient : ISenderHubClient
{
    /// <summary>
    /// The same HubConnection serves every outgoing invoke and every incoming On registration.
    /// Connection exposes it read-only.
    /// </summary>
    private readonly HubConnection connection;

    public HubConnection Connection => connection;

    #region Events from remote server to sender

    /// <summary>
    /// Each event is raised from a handler in AttachEventHandlers through ?.Invoke. A message that
    /// arrives while an event has no subscriber is dropped without error.
    /// </summary>
    public event ReceiverHandler ReceiverJoined;
    public event ReceiverHandler ReceiverLeft;
    public event TareRequestHandler TareRequested;
    public event ExposedOptionChangedHandler ExposedOptionChanged;
    public event AccountChangedHandler AccountChanged;
    public event CalibrationHandler CalibrationRequested;
    public event DeviceResetRequestHandler DeviceResetRequested;
    public event PowerActionRequestHandler DevicePowerActionRequested;
    public event ChangeScaleUnitOfMeasurementRequestHandler ChangeScaleUnitOfMeasurementRequested;
    public event ChangeDimensionerUnitOfMeasurementRequestHandler ChangeDimensionerUnitOfMeasurementRequested;
    public event ChangeDimensionalFactorRequestHandler ChangeDimensionalFactorRequested;
    public event DeploymentRequestHandler DeploymentRequested;
    public event LogReadingRequestHandler LogReadingRequested;
    public event AddImageToLoggedReadingRequestHandler AddImageToLoggedReadingRequested;
    public event GotApiKeyRequestHandler GotApiKey;
    public event LostApiKeyRequestHandler LostApiKey;
    public event SenderDeviceActivationStatusChangedHandler DeviceActivationStatusChanged;

    #endregion

    /// <summary>
    /// Handlers are attached during construction, so they are in place before any method on this
    /// instance uses the connection.
    /// </summary>
    public SenderHubClient(HubConnection connection)
    {
        this.connection = connection;

        AttachEventHandlers();
    }

    #region Methods exposed to sender

    /// <summary>
    /// ToResult converts failures the server reports inside the RestResult. Exceptions thrown by
    /// InvokeAsync itself, such as when the connection is not active, reach the caller unchanged.
    /// </summary>
    public async Task<Result<Device>> RegisterDeviceAsync(DeviceMeta device)
        => (await connection.InvokeAsync<RestResult<Device>>(HubMethods.RegisterDevice, device))
            .ToResult();

    public async Task<Result<IEnumerable<ReceiverMeta>>> ListSubscribedReceiversAsync()
    {
        // The reply is unpacked by hand here rather than through ToResult.
        var response = await connection.InvokeAsync<RestResult<IEnumerable<ReceiverMeta>>>(HubMethods.ListSubscribedReceivers);

        // On failure only response.Message is carried into the error. On success response.Data is
        // wrapped as it arrived, so an empty or null list from the server passes through as a
        // success.
        if (!response.IsSuccessful)
            return ResultFactory.Error<IEnumerable<ReceiverMeta>>(response.Message);

        return ResultFactory.Success(response.Data);
    }

    /// <summary>
    /// The server receives serialNumber then machineId as positional arguments, so their order must
    /// match the server method's parameters.
    /// </summary>
    public async Task<Result<CensoredSimpleAccount>> GetAccountInfo(string serialNumber, string machineId)
        => (await connection
            .InvokeAsync<RestResult<CensoredSimpleAccount>>(HubMethods.GetAccountInfo, serialNumber, machineId))
                .ToResult();

    public async Task<Result> ChangeExposedOptionForDeviceAsync(string serialNumber, string machineId, bool exposed)
        => (await connection.InvokeAsync<RestResult>(HubMethods.ChangeExposedOptionForDevice, serialNumber, machineId,
            exposed)).ToResult();

    /// <summary>
    /// Uses ToValueResult rather than ToResult, so callers get a ValueResult&lt;bool&gt; instead of
    /// a reference-type Result.
    /// </summary>
    public async Task<ValueResult<bool>> IsExposedOptionTurnedOnForDeviceAsync(string serialNumber)
        => (await connection.InvokeAsync<RestResult<bool>>(HubMethods.IsExposedOptionTurnedOnForDevice, serialNumber))
            .ToValueResult();

    public async Task<Result> RemoveDeviceFromAccountAsync(string serialNumber, string machineId)
        => (await connection
            .InvokeAsync<RestResult>(HubMethods.RemoveDeviceFromAccount, serialNumber, machineId)).ToResult();

    public async Task<Result> GotWeightAsync(string serialNumber, Weight reading)
    {
        // The domain Weight is mapped to a request model first. The server then receives two
        // arguments: serialNumber, then the mapped reading.
        var request = DomainToRequestMapper.ToRestRequest(reading);

        return (await connection.InvokeAsync<RestResult>(HubMethods.GotWeight,
            serialNumber, request)).ToResult();
    }

    public async Task<Result> GotDimensionsAsync(string serialNumber, Dimensions reading)
    {
        // Same pattern as GotWeightAsync: map the domain Dimensions, then send serialNumber and
        // the request model in that order.
        var request = DomainToRequestMapper.ToRestRequest(reading);

        return (await connection.InvokeAsync<RestResult>(HubMethods.GotDimensions,
            serialNumber, request)).ToResult();
    }

    public async Task<Result> GotDimensionalWeightAsync(string serialNumber, DimensionalWeight dimensionalWeight)
    {
        var request = DomainToRequestMapper.ToRestRequest(dimensionalWeight);

        return (await connection.InvokeAsync<RestResult>(HubMethods.GotDimensionalWeight,
            serialNumber, request)).ToResult();
    }

    /// <summary>
    /// Sends only the serial number. TareCalculatedAsync follows with the measured tare as a mapped
    /// Weight.
    /// </summary>
    public async Task<Result> TareCalculatingAsync(string serialNumber)
        => (await connection.InvokeAsync<RestResult>(HubMethods.TareCalculating,
            serialNumber)).ToResult();

    public async Task<Result> TareCalculatedAsync(string serialNumber, Weight tare)
    {
        var request = DomainToRequestMapper.ToRestRequest(tare);

        return (await connection.InvokeAsync<RestResult>(HubMethods.TareCalculated,
            serialNumber, request)).ToResult();
    }

    public async Task<Result> DeviceCalibratingAsync(string serialNumber)
        => (await connection.InvokeAsync<RestResult>(HubMethods.DeviceCalibrating,
            serialNumber)).ToResult();

    /// <summary>
    /// The nullable success flag and the error text are sent unchanged. A null success reaches the
    /// server as null, not false.
    /// </summary>
    public async Task<Result> DeviceCalibratedAsync(string serialNumber, bool? success, string error)
        => (await connection.InvokeAsync<RestResult>(HubMethods.DeviceCalibrated,
            serialNumber, success, error)).ToResult();

    public async Task<Result> PackageDetectionAsync(string serialNumber, bool packageDetected)
        => (await connection.InvokeAsync<RestResult>(HubMethods.PackageDetection,
            serialNumber, packageDetected)).ToResult();

    public async Task<Result> PackageDetectorInterruptedAsync(string serialNumber, UnhandledException exception)
    {
        // A null exception is sent as a null argument instead of being passed to the mapper. This
        // lets callers report an interruption that has no exception attached.
        var request = exception == null ? null : DomainToRequestMapper.ToRestRequest(exception);

        return (await connection.InvokeAsync<RestResult>(HubMethods.PackageDetectorInterrupted,
            serialNumber, request)).ToResult();
    }

    public async Task<Result> ScaleInterruptedAsync(string serialNumber, UnhandledException exception)
    {
        // Same null guard as PackageDetectorInterruptedAsync; only the hub method name differs.
        var request = exception == null ? null : DomainToRequestMapper.ToRestRequest(exception);

        return (await connection.InvokeAsync<RestResult>(HubMethods.ScaleInterrupted,
            serialNumber, request)).ToResult();
    }

    public async Task<Result> DimensionerInterruptedAsync(string serialNumber, UnhandledException exception)
    {
        var request = exception == null ? null : DomainToRequestMapper.ToRestRequest(exception);

        return (await connection.InvokeAsync<RestResult>(HubMethods.DimensionerInterrupted,
            serialNumber, request)).ToResult();
    }

    /// <summary>
    /// These are the server-side method names. nameof makes each value equal its constant's name,
    /// so RegisterDevice holds "RegisterDevice". Renaming a constant therefore changes the name
    /// sent over the wire.
    /// </summary>
    public static class HubMethods
    {
        public const string RegisterDevice = nameof(RegisterDevice);
        public const string ListSubscribedReceivers = nameof(ListSubscribedReceivers);
        public const string GetAccountInfo = nameof(GetAccountInfo);
        public const string ChangeExposedOptionForDevice = nameof(ChangeExposedOptionForDevice);
        public const string IsExposedOptionTurnedOnForDevice = nameof(IsExposedOptionTurnedOnForDevice);
        public const string RemoveDeviceFromAccount = nameof(RemoveDeviceFromAccount);
        public const string GotWeight = nameof(GotWeight);
        public const string GotDimensions = nameof(GotDimensions);
        public const string GotDimensionalWeight = nameof(GotDimensionalWeight);
        public const string TareCalculating = nameof(TareCalculating);
        public const string TareCalculated = nameof(TareCalculated);
        public const string DeviceCalibrating = nameof(DeviceCalibrating);
        public const string DeviceCalibrated = nameof(DeviceCalibrated);
        public const string PackageDetection = nameof(PackageDetection);
        public const string PackageDetectorInterrupted = nameof(PackageDetectorInterrupted);
        public const string ScaleInterrupted = nameof(ScaleInterrupted);
        public const string DimensionerInterrupted = nameof(DimensionerInterrupted);
        public const string DeviceActivationStatusChanged = nameof(DeviceActivationStatusChanged);
    }

    #endregion

    #region On/Connect events methods

    /// <summary>
    /// Each registration tells SignalR the argument type to deserialize and raises the matching
    /// event. Receiver payloads are converted with ToRecord first; every other payload is passed on
    /// as received.
    /// </summary>
    private void AttachEventHandlers()
    {
        // receiver.ToRecord() runs before the event is raised, so subscribers get the record type
        // rather than the SignalR model.
        connection.On<ReceiverMeta>(HubClientMethods.ReceiverJoined, (receiver) =>
            ReceiverJoined?.Invoke(receiver.ToRecord()).AsAction());

        connection.On<ReceiverMeta>(HubClientMethods.ReceiverLeft, (receiver) =>
            ReceiverLeft?.Invoke(receiver.ToRecord()).AsAction());

        connection.On<bool>(HubClientMethods.ExposedOptionChanged, (exposed) =>
            ExposedOptionChanged?.Invoke(exposed).AsAction());

        connection.On<CensoredSimpleAccount>(HubClientMethods.AccountChanged, (account) =>
            AccountChanged?.Invoke(account).AsAction());

        // Messages without a payload use the non-generic On overload, and their events are invoked
        // with no arguments.
        connection.On(HubClientMethods.TareRequested, () => TareRequested?.Invoke().AsAction());

        connection.On(HubClientMethods.CalibrationRequested, () => CalibrationRequested?.Invoke().AsAction());

        // Reset options arrive as a collection, so one message can ask for several resets at once.
        connection.On<IEnumerable<ResetOptions>>(HubClientMethods.DeviceResetRequested,
            (resetOptions) => DeviceResetRequested?.Invoke(resetOptions).AsAction());

        connection.On<PowerLevel>(HubClientMethods.DevicePowerActionRequested,
            (powerLevel) => DevicePowerActionRequested?.Invoke(powerLevel).AsAction());

        connection.On<WeightUnits>(HubClientMethods.ChangeScaleUnitOfMeasurementRequested,
            (unit) => ChangeScaleUnitOfMeasurementRequested?.Invoke(unit).AsAction());

        connection.On<DimensionUnits>(HubClientMethods.ChangeDimensionerUnitOfMeasurementRequested,
            (unit) => ChangeDimensionerUnitOfMeasurementRequested?.Invoke(unit).AsAction());

        connection.On<DimensionalFactor>(HubClientMethods.ChangeDimensionalFactorRequested,
            (dimensionalFactor) => ChangeDimensionalFactorRequested?.Invoke(dimensionalFactor).AsAction());

        // The single string argument is passed to DeploymentRequested unchanged.
        connection.On<string>(HubClientMethods.DeploymentRequested,
            (version) => DeploymentRequested?.Invoke(version).AsAction());

        // LogReadingRequestParameters is deserialized as a whole object and handed to subscribers
        // without mapping.
        connection.On<LogReadingRequestParameters>(HubClientMethods.LogReadingRequested,
            (parameters) => LogReadingRequested?.Invoke(parameters).AsAction());

        connection.On<string>(HubClientMethods.AddImageToLoggedReadingRequested,
            (loggedReadingId) => AddImageToLoggedReadingRequested?.Invoke(loggedReadingId).AsAction());

        connection.On<string>(HubClientMethods.GotApiKey,
            (apiKey) => GotApiKey?.Invoke(apiKey).AsAction());

        connection.On(HubClientMethods.LostApiKey,
            () => LostApiKey?.Invoke().AsAction());

        // This registration uses the name from HubClientMethods. HubMethods holds a constant with
        // the same text, but that one names a server method.
        connection.On<bool>(HubClientMethods.DeviceActivationStatusChanged,
            (activated) => DeviceActivationStatusChanged?.Invoke(activated).AsAction());
    }

    /// <summary>
    /// These are the names the server uses when calling this client. As in HubMethods, nameof makes
    /// each string equal its constant's name, so the server must send exactly these names for the
    /// handlers to fire.
    /// </summary>
    public static class HubClientMethods
    {
        public const string ReceiverJoined = nameof(ReceiverJoined);
        public const string ReceiverLeft = nameof(ReceiverLeft);
        public const string ExposedOptionChanged = nameof(ExposedOptionChanged);
        public const string AccountChanged = nameof(AccountChanged);
        public const string TareRequested = nameof(TareRequested);
        public const string CalibrationRequested = nameof(CalibrationRequested);
        public const string DeviceResetRequested = nameof(DeviceResetRequested);
        public const string DevicePowerActionRequested = nameof(DevicePowerActionRequested);
        public const string ChangeScaleUnitOfMeasurementRequested = nameof(ChangeScaleUnitOfMeasurementRequested);
        public const string ChangeDimensionerUnitOfMeasurementRequested = nameof(ChangeDimensionerUnitOfMeasurementRequested);
        public const string ChangeDimensionalFactorRequested = nameof(ChangeDimensionalFactorRequested);
        public const string DeploymentRequested = nameof(DeploymentRequested);
        public const string LogReadingRequested = nameof(LogReadingRequested);
        public const string AddImageToLoggedReadingRequested = nameof(AddImageToLoggedReadingRequested);
        public const string GotApiKey = nameof(GotApiKey);
        public const string LostApiKey = nameof(LostApiKey);
        public const string DeviceActivationStatusChanged = nameof(DeviceActivationStatusChanged);
    }

    #endregion
}
