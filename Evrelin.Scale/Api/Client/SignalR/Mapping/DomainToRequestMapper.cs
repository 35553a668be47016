using Evrelin.Scale.Api.Client.SignalR.Requests;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Api.Client.SignalR.Mapping;

/// <summary>
/// Maps the device's records to what the hub methods take.
/// </summary>
public static class DomainToRequestMapper
{
    public static WeightRequest ToRestRequest(this Weight weight) => new(weight.Unit, weight.Value);

    public static DimensionsRequest ToRestRequest(this Dimensions dimensions) => new(dimensions.Unit, dimensions.X, dimensions.Y, dimensions.Z);

    public static DimensionalWeightRequest ToRestRequest(this DimensionalWeight dimensionalWeight) => new(dimensionalWeight.Weight.ToRestRequest(), dimensionalWeight.Factor);

    public static UnhandledExceptionRequest ToRestRequest(this UnhandledException exception) => new(exception.Message, exception.StackTrace);

    public static ReceiverMetaRequest ToRestRequest(this ReceiverMeta receiver) =>
        new(receiver.ProductName, receiver.ProductVersion, receiver.FingerprintId, receiver.DisplayName, receiver.Platform, receiver.UserAgent, receiver.ReceiverVersion);
}
