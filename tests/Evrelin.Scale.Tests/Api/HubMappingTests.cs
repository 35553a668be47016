using System.Text.Json;
using Evrelin.Scale.Api.Client.SignalR.Mapping;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Dto = Evrelin.Scale.Api.Client.SignalR.Models;

namespace Evrelin.Scale.Tests.Api;

public class HubMappingTests
{
    // The hub relays what a device sends (requests) to receivers as models: sent through JSON as SignalR does, the records come back unchanged.
    [Fact]
    public void Records_sent_as_requests_come_back_from_the_models_unchanged()
    {
        var weight = new Weight(WeightUnits.Ounces, 12.5);
        var dimensions = new Dimensions(DimensionUnits.Inches, 10, 20.5, 30);
        var dimensionalWeight = new DimensionalWeight(new Weight(WeightUnits.Kilograms, 3.25), DimensionalFactor.DhlOceanFreightKg);
        var exception = new UnhandledException("Scale lost", "at Read()");
        var receiver = new ReceiverMeta("Portal", "2.1", "fp-1", "Ann's tablet", Platform.Mobile, "agent", ReceiverVersion.V1);
        var device = new DeviceMeta("4D Scale", "3.0", DeviceVersion.DesktopV3, "Mini", "mid", "SN1", dimensions,
            new ComponentMeta("Pi", "5"), new ComponentMeta("Ads", "1230"), new ComponentMeta("JRT", "V1"), new ComponentMeta("TCRT", "5000"));

        Assert.Equal(weight, Relay<Dto.Weight>(weight.ToRestRequest()).ToRecord());
        Assert.Equal(dimensions, Relay<Dto.Dimensions>(dimensions.ToRestRequest()).ToRecord());
        Assert.Equal(dimensionalWeight, Relay<Dto.DimensionalWeight>(dimensionalWeight.ToRestRequest()).ToRecord());
        Assert.Equal(exception, Relay<Dto.UnhandledException>(exception.ToRestRequest()).ToRecord());
        Assert.Equal(receiver, Relay<Dto.ReceiverMeta>(receiver.ToRestRequest()).ToRecord());
        Assert.Equal([receiver], new[] { Relay<Dto.ReceiverMeta>(receiver.ToRestRequest()) }.ToRecord());
        Assert.Equal(device, Relay<Dto.DeviceMeta>(device).ToRecord());
    }

    private static T Relay<T>(object sent) =>
        JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(sent, JsonSerializerOptions.Web), JsonSerializerOptions.Web)!;
}
