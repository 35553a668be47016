using Evrelin.Scale.Core.Common.Records;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Rest.ResponseModels;

namespace Evrelin.Scale.Api.Client.SignalR.Delegates;

// Handlers of the hub's pushes to a sender (the device).
public delegate Task ReceiverHandler(ReceiverMeta receiver);
public delegate Task TareRequestHandler();
public delegate Task ExposedOptionChangedHandler(bool exposed);
public delegate Task AccountChangedHandler(CensoredSimpleAccount account);
public delegate Task CalibrationHandler();
public delegate Task DeviceResetRequestHandler(IEnumerable<ResetOptions> resetOptions);
public delegate Task PowerActionRequestHandler(PowerLevel powerLevel);
public delegate Task ChangeScaleUnitOfMeasurementRequestHandler(WeightUnits unit);
public delegate Task ChangeDimensionerUnitOfMeasurementRequestHandler(DimensionUnits unit);
public delegate Task ChangeDimensionalFactorRequestHandler(DimensionalFactor dimensionalFactor);
public delegate Task DeploymentRequestHandler(string version);
public delegate Task LogReadingRequestHandler(LogReadingRequestParameters parameters);
public delegate Task AddImageToLoggedReadingRequestHandler(string loggedReadingId);
public delegate Task GotApiKeyRequestHandler(string apiKey);
public delegate Task LostApiKeyRequestHandler();
public delegate Task SenderDeviceActivationStatusChangedHandler(bool activated);

// Handlers of the hub's pushes to a receiver (a client watching devices).
public delegate Task WeightHandler(Weight weight);
public delegate Task DimensionsHandler(Dimensions dimensions);
public delegate Task DimensionalWeightHandler(DimensionalWeight dimensionalWeight);
public delegate Task DeviceHandler(DeviceMeta device);
public delegate Task TareCalculatingHandler();
public delegate Task CalibrationResultHandler(bool? success, string error);
public delegate Task PackageDetectionHandler(bool detected);
public delegate Task ExceptionHandler(UnhandledException? exception);
public delegate Task DeviceActivationStatusChangedHandler(Device device, bool activated);
public delegate Task OtherReceiversHandler(DeviceMeta device, ReceiverMeta receiver);
