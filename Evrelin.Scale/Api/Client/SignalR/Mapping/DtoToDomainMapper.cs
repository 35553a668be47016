using Evrelin.Scale.Api.Client.SignalR.Models;

namespace Evrelin.Scale.Api.Client.SignalR.Mapping;

/// <summary>
/// Maps what the hub sends to the device's records.
/// </summary>
public static class DtoToDomainMapper
{
    public static Core.Records.Weight ToRecord(this Weight weight) => new(weight.Unit, weight.Value);

    public static Core.Records.Dimensions ToRecord(this Dimensions dimensions) => new(dimensions.Unit, dimensions.X, dimensions.Y, dimensions.Z);

    public static Core.Records.DimensionalWeight ToRecord(this DimensionalWeight dimensionalWeight) => new(dimensionalWeight.Weight.ToRecord(), dimensionalWeight.Factor);

    public static Core.Records.UnhandledException ToRecord(this UnhandledException exception) => new(exception.Message, exception.StackTrace);

    public static Core.Records.ReceiverMeta ToRecord(this ReceiverMeta receiver) =>
        new(receiver.ProductName, receiver.ProductVersion, receiver.FingerprintId, receiver.DisplayName, receiver.Platform, receiver.UserAgent, receiver.ReceiverVersion);

    public static IEnumerable<Core.Records.ReceiverMeta> ToRecord(this IEnumerable<ReceiverMeta> receivers) => receivers.Select(receiver => receiver.ToRecord()).ToList();

    public static Core.Records.DeviceMeta ToRecord(this DeviceMeta device) =>
        new(device.ProductName, device.ProductVersion, device.DeviceVersion, device.Model, device.MachineId, device.SerialNumber,
            device.Container?.ToRecord(), device.MainHardware, device.Scale, device.Dimensioner, device.PackageDetector);
}
