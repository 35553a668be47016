/*
 * Wraps a SignalR HubConnection so callers can drive a scale hub through typed methods and C#
 * events. Each command or query invokes a hub method by name, awaits a RestResult-shaped reply and
 * turns it into a Result. Messages the server pushes are registered once, in the constructor, and
 * re-raised as events after the wire models are converted to records. The two nested constant
 * classes hold the method names used on the wire in each direction. The connection comes from the
 * caller, and nothing here starts or stops it.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Evrelin.Scale.Api.Client.SignalR.Contracts;
using Evrelin.Scale.Api.Client.SignalR.Delegates;
using Evrelin.Scale.Api.Client.SignalR.Extensions;
using Evrelin.Scale.Api.Client.SignalR.Mapping;
using Evrelin.Scale.Api.Client.SignalR.Models;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Rest.ResponseModels;
using EvnoLia.Results;

namespace Evrelin.Scale.Api.Client.SignalR.Concrete
{
    public class ReceiverHubClient : IReceiverHubClient
    {
        #region public props

        /// <summary>
        /// Returns the same HubConnection given to the constructor, so callers can start or stop it
        /// or register extra handlers on it.
        /// </summary>
        public HubConnection Connection => connection;
        #endregion

        #region public events

        public event WeightHandler GotWeight;
        public event DimensionsHandler GotDimensions;
        public event DimensionalWeightHandler GotDimensionalWeight;
        public event DeviceHandler DeviceFound;
        public event DeviceHandler DeviceLost;
        public event DeviceHandler DeviceAddedToAccount;
        public event DeviceHandler DeviceRemovedFromAccount;
        public event TareCalculatingHandler TareCalculating;
        public event WeightHandler TareCalculated;
        public event CalibrationHandler DeviceCalibrating;
        public event CalibrationResultHandler DeviceCalibrated;
        public event PackageDetectionHandler PackageDetection;
        public event ExceptionHandler PackageDetectorInterrupted;
        public event ExceptionHandler ScaleInterrupted;
        public event ExceptionHandler DimensionerInterrupted;
        public event ExposedOptionChangedHandler ExposedOptionChanged;
        public event DeviceActivationStatusChangedHandler DeviceActivationStatusChanged;
        public event OtherReceiversHandler AnotherReceiverJoined;
        public event OtherReceiversHandler AnotherReceiverLeft;
        public event OtherReceiversHandler AnyReceiverJoined;
        public event OtherReceiversHandler AnyReceiverLeft;

        #endregion

        /// <summary>
        /// Shared by every InvokeAsync call and by every On registration made in
        /// AttachEventHandlers.
        /// </summary>
        private readonly HubConnection connection;

        /// <summary>
        /// Handlers are registered here, before the instance is returned. Any push that arrives
        /// after construction is therefore dispatched. A subscriber added to an event later sees
        /// only the messages that arrive after it subscribes.
        /// </summary>
        public ReceiverHubClient(HubConnection connection)
        {
            this.connection = connection;
            AttachEventHandlers();
        }

        /// <summary>
        /// Names of the methods the server calls on this client. Each value equals its constant's
        /// name through nameof, so renaming a constant changes the name that On listens for.
        /// </summary>
        public static class HubClientMethods
        {
            public const string DeviceFound = nameof(DeviceFound);
            public const string DeviceLost = nameof(DeviceLost);
            public const string DeviceAddedToAccount = nameof(DeviceAddedToAccount);
            public const string DeviceRemovedFromAccount = nameof(DeviceRemovedFromAccount);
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
            public const string ExposedOptionChanged = nameof(ExposedOptionChanged);
            public const string DeviceActivationStatusChanged = nameof(DeviceActivationStatusChanged);
            public const string AnotherReceiverJoined = nameof(AnotherReceiverJoined);
            public const string AnotherReceiverLeft = nameof(AnotherReceiverLeft);
            public const string AnyReceiverJoined = nameof(AnyReceiverJoined);
            public const string AnyReceiverLeft = nameof(AnyReceiverLeft);
        }

        /// <summary>
        /// Names of the hub methods this client invokes. As with HubClientMethods, each string is
        /// the constant's own name, and it must match the method name on the hub.
        /// </summary>
        public static class HubMethods
        {
            public const string Tare = nameof(Tare);

            public const string Calibrate = nameof(Calibrate);

            public const string Reset = nameof(Reset);

            public const string Power = nameof(Power);

            public const string ChangeScaleUnitOfMeasurement = nameof(ChangeScaleUnitOfMeasurement);

            public const string ChangeDimensionerUnitOfMeasurement = nameof(ChangeDimensionerUnitOfMeasurement);

            public const string ChangeDimensionalFactor = nameof(ChangeDimensionalFactor);

            public const string ListSubscribedReceivers = nameof(ListSubscribedReceivers);
            
            public const string ListDevicesInAccount = nameof(ListDevicesInAccount);
            
            public const string ListPublicDevices = nameof(ListPublicDevices);

            public const string FindDeviceBySerialNumber = nameof(FindDeviceBySerialNumber);

            public const string GetLastDeviceStateBySerialNumber = nameof(GetLastDeviceStateBySerialNumber);

            public const string Subscribe = nameof(Subscribe);

            public const string Unsubscribe = nameof(Unsubscribe);
        }
        
        /// <summary>
        /// Sends the serial number as the single argument and waits for the hub's return value,
        /// deserialized as RestResult. ToResult then turns it into a Result. Exceptions thrown by
        /// InvokeAsync are not caught here and reach the caller, for example when the connection
        /// has not been started.
        /// </summary>
        public async Task<Result> TareAsync(string serialNumber)
        {
            var result = await connection.InvokeAsync<RestResult>(HubMethods.Tare, serialNumber);
            return result.ToResult();
        }
        
        public async Task<Result> CalibrateAsync(string serialNumber)
        {
            var result = await connection.InvokeAsync<RestResult>(HubMethods.Calibrate, serialNumber);
            return result.ToResult();
        }
        
        /// <summary>
        /// The reset options go to the hub as a second argument, serialized as a collection by the
        /// hub protocol, in the order the enumerable yields them.
        /// </summary>
        public async Task<Result> ResetAsync(string serialNumber, IEnumerable<ResetOptions> resetOptions)
        {
            var result = await connection.InvokeAsync<RestResult>(HubMethods.Reset, serialNumber,
                resetOptions);
            return result.ToResult();
        }
        
        /// <summary>
        /// The power level enum is passed to the hub unchanged, as the second argument after the
        /// serial number.
        /// </summary>
        public async Task<Result> PowerAsync(string serialNumber, PowerLevel powerLevel)
        {
            var result = await connection.InvokeAsync<RestResult>(HubMethods.Power, serialNumber, powerLevel);
            return result.ToResult();
        }

        /// <summary>
        /// The scale unit is passed unchanged and the reply is mapped exactly as in TareAsync.
        /// </summary>
        public async Task<Result> ChangeScaleUnitOfMeasurementAsync(string serialNumber, WeightUnits unit)
        {
            var result = await connection.InvokeAsync<RestResult>(HubMethods.ChangeScaleUnitOfMeasurement, serialNumber,
                unit);
            return result.ToResult();
        }
        
        public async Task<Result> ChangeDimensionerUnitOfMeasurementAsync(string serialNumber, DimensionUnits unit)
        {
            var result = await connection.InvokeAsync<RestResult>(HubMethods.ChangeDimensionerUnitOfMeasurement,
                serialNumber, unit);
            return result.ToResult();
        }

        /// <summary>
        /// The dimensional factor object is serialized as the second argument. Its fields are not
        /// checked before sending.
        /// </summary>
        public async Task<Result> ChangeDimensionalFactorAsync(string serialNumber, DimensionalFactor dimensionalFactor)
        {
            var result = await connection.InvokeAsync<RestResult>(HubMethods.ChangeDimensionalFactor,
                serialNumber, dimensionalFactor);
            return result.ToResult();
        }

        /// <summary>
        /// The generic queries build their Result by hand rather than through ToResult. On failure
        /// only result.Message is kept and Data is dropped. On success Data is wrapped as received,
        /// so a successful reply whose Data is null still yields a success.
        /// </summary>
        public async Task<Result<IEnumerable<ReceiverMeta>>> ListSubscribedReceiversAsync(string serialNumber)
        {
            var result = await connection.InvokeAsync<RestResult<IEnumerable<ReceiverMeta>>>(HubMethods.ListSubscribedReceivers,
                serialNumber);

            if (!result.IsSuccessful) return ResultFactory.Error<IEnumerable<ReceiverMeta>>(result.Message);
            return ResultFactory.Success<IEnumerable<ReceiverMeta>>(result.Data);
        }
        
        /// <summary>
        /// Takes no arguments, so the hub works out which account to list without anything passed
        /// by this method.
        /// </summary>
        public async Task<Result<IEnumerable<Device>>> ListDevicesInAccountAsync()
        {
            var result = await connection.InvokeAsync<RestResult<IEnumerable<Device>>>(HubMethods.ListDevicesInAccount);

            if (!result.IsSuccessful) return ResultFactory.Error<IEnumerable<Device>>(result.Message);
            return ResultFactory.Success<IEnumerable<Device>>(result.Data);
        }
        
        public async Task<Result<IEnumerable<Device>>> ListPublicDevicesAsync()
        {
            var result = await connection.InvokeAsync<RestResult<IEnumerable<Device>>>(HubMethods.ListPublicDevices);

            if (!result.IsSuccessful) return ResultFactory.Error<IEnumerable<Device>>(result.Message);
            return ResultFactory.Success<IEnumerable<Device>>(result.Data);
        }

        /// <summary>
        /// Same hand-built mapping as the listing methods, with a single Device payload in place of
        /// a collection.
        /// </summary>
        public async Task<Result<Device>> FindDeviceBySerialNumberAsync(string serialNumber)
        {
            var result = await connection.InvokeAsync<RestResult<Device>>(HubMethods.FindDeviceBySerialNumber,
                serialNumber);

            if (!result.IsSuccessful) return ResultFactory.Error<Device>(result.Message);
            return ResultFactory.Success<Device>(result.Data);
        }

        /// <summary>
        /// Returns the DeviceState from the hub reply as is, using the same success and error split
        /// as the other queries.
        /// </summary>
        public async Task<Result<DeviceState>> GetLastDeviceStateBySerialNumberAsync(string serialNumber)
        {
            var result = await connection.InvokeAsync<RestResult<DeviceState>>(HubMethods.GetLastDeviceStateBySerialNumber,
                serialNumber);

            if (!result.IsSuccessful) return ResultFactory.Error<DeviceState>(result.Message);
            return ResultFactory.Success<DeviceState>(result.Data);
        }
        
        /// <summary>
        /// The receiver parameter is the Core record type, written out in full so it is not
        /// confused with the unqualified ReceiverMeta used by ListSubscribedReceiversAsync.
        /// ToRestRequest converts it before it is sent with the serial number.
        /// </summary>
        public async Task<Result> SubscribeAsync(string serialNumber, Evrelin.Scale.Core.Records.ReceiverMeta receiver)
        {
            var result = await connection.InvokeAsync<RestResult>(HubMethods.Subscribe,
                serialNumber, receiver.ToRestRequest());
            return result.ToResult();
        }
        
        /// <summary>
        /// Sends only the serial number. The reply is mapped through ToResult, as for the other
        /// commands.
        /// </summary>
        public async Task<Result> UnsubscribeAsync(string serialNumber)
        {
            var result = await connection.InvokeAsync<RestResult>(HubMethods.Unsubscribe, serialNumber);
            return result.ToResult();
        }
 
        #region private methods

        /// <summary>
        /// Each registration's type arguments set the types that the pushed arguments are
        /// deserialized into. Every lambda reads its event when the message arrives. Because ?.
        /// short-circuits the rest of the chain, a message with no subscribers skips both the
        /// conversion to a record and AsAction.
        /// </summary>
        private void AttachEventHandlers()
        {
            // The four device events forward only device.Meta, converted to its record form. The
            // rest of the Device payload is not passed on.
            connection.On<Device>(HubClientMethods.DeviceFound, 
                device => DeviceFound?.Invoke(device.Meta.ToRecord()).AsAction());
            connection.On<Device>(HubClientMethods.DeviceLost, 
                device => DeviceLost?.Invoke(device.Meta.ToRecord()).AsAction());            
            connection.On<Device>(HubClientMethods.DeviceAddedToAccount, 
                device => DeviceAddedToAccount?.Invoke(device.Meta.ToRecord()).AsAction());
            connection.On<Device>(HubClientMethods.DeviceRemovedFromAccount, 
                device => DeviceRemovedFromAccount?.Invoke(device.Meta.ToRecord()).AsAction());
            
            // Weight and dimension readings are converted to records before the event is raised.
            // TareCalculated below uses the same Weight conversion.
            connection.On<Weight>(HubClientMethods.GotWeight, 
                reading => GotWeight?.Invoke(reading.ToRecord()).AsAction());
            
            connection.On<Dimensions>(HubClientMethods.GotDimensions, 
                reading => GotDimensions?.Invoke(reading.ToRecord()).AsAction());
            
            connection.On<DimensionalWeight>(HubClientMethods.GotDimensionalWeight, 
                dimensionalWeight => GotDimensionalWeight?.Invoke(dimensionalWeight.ToRecord()).AsAction());
            
            // A parameterless push, so the non-generic On overload is used and the event gets no
            // arguments.
            connection.On(HubClientMethods.TareCalculating, () => TareCalculating?.Invoke().AsAction());
            
            connection.On<Weight>(HubClientMethods.TareCalculated,
                tare => TareCalculated?.Invoke(tare.ToRecord()).AsAction());
            
            connection.On(HubClientMethods.DeviceCalibrating, () => DeviceCalibrating?.Invoke().AsAction());
            
            // Both values are forwarded raw. A null success value and a null error string reach
            // subscribers unchanged.
            connection.On<bool?, string>(HubClientMethods.DeviceCalibrated, 
            (success, error) => DeviceCalibrated?.Invoke(success, error).AsAction());
            
            // The detection flag is passed through as a plain bool, with no conversion.
            connection.On<bool>(HubClientMethods.PackageDetection,
                detected => PackageDetection?.Invoke(detected).AsAction());
            
            // The exception payload is converted with ?., so a null payload raises the event with
            // null rather than being converted.
            connection.On<UnhandledException>(HubClientMethods.PackageDetectorInterrupted,
                e => PackageDetectorInterrupted?.Invoke(e?.ToRecord()).AsAction());
            
            connection.On<UnhandledException>(HubClientMethods.ScaleInterrupted,
                e => ScaleInterrupted?.Invoke(e?.ToRecord()).AsAction());
            
            connection.On<UnhandledException>(HubClientMethods.DimensionerInterrupted,
                e => DimensionerInterrupted?.Invoke(e?.ToRecord()).AsAction());
            
            // Forwards the new exposed flag as a raw bool, as PackageDetection does.
            connection.On<bool>(HubClientMethods.ExposedOptionChanged,
                exposed => ExposedOptionChanged?.Invoke(exposed).AsAction());
            
            // Unlike the other device events, this one forwards the whole wire Device without
            // conversion. The second ?. also skips AsAction when Invoke returns null.
            connection.On<Device, bool>(HubClientMethods.DeviceActivationStatusChanged,
            (device, activated) => DeviceActivationStatusChanged?.Invoke(device, activated)?.AsAction());
            
            // The four receiver join and leave handlers convert both the device metadata and the
            // receiver metadata to records before raising the event.
            connection.On<DeviceMeta, ReceiverMeta>(HubClientMethods.AnotherReceiverJoined,
            (device, receiver) => AnotherReceiverJoined?.Invoke(device.ToRecord(), receiver.ToRecord()).AsAction());
            
            connection.On<DeviceMeta, ReceiverMeta>(HubClientMethods.AnotherReceiverLeft,
            (device, receiver) => AnotherReceiverLeft?.Invoke(device.ToRecord(), receiver.ToRecord()).AsAction());
            
            connection.On<DeviceMeta, ReceiverMeta>(HubClientMethods.AnyReceiverJoined,
            (device, receiver) => AnyReceiverJoined?.Invoke(device.ToRecord(), receiver.ToRecord()).AsAction());
            
            connection.On<DeviceMeta, ReceiverMeta>(HubClientMethods.AnyReceiverLeft,
            (device, receiver) => AnyReceiverLeft?.Invoke(device.ToRecord(), receiver.ToRecord()).AsAction());
        }
        #endregion
    }
}
#pragma warning restore 1591
