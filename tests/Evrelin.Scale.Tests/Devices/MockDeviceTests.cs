using Evrelin.Scale.Core.Exceptions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Mock.Devices;

namespace Evrelin.Scale.Tests.Devices;

public class MockDeviceTests
{
    [Fact]
    public async Task The_simulated_dimensioner_measures_boxes_of_25_to_33_cm_soon_after_it_starts()
    {
        using var dimensioner = new MockDimensioner();
        var reading = new TaskCompletionSource<Dimensions>();
        dimensioner.ReadingReceived += (_, dimensions) => reading.TrySetResult(dimensions);

        dimensioner.Start();
        var dimensions = await reading.Task.WaitAsync(TimeSpan.FromSeconds(5));
        dimensioner.Stop();

        Assert.Equal(DimensionUnits.Centimeters, dimensions.Unit);
        Assert.All([dimensions.X, dimensions.Y, dimensions.Z], side => Assert.InRange(side, 25, 33));
    }

    [Fact]
    public async Task The_simulated_dimensioner_disposed_without_a_stop_measures_no_more()
    {
        var dimensioner = new MockDimensioner();
        var readings = 0;
        dimensioner.ReadingReceived += (_, _) => readings++;
        dimensioner.Start();
        Assert.True(SpinWait.SpinUntil(() => readings > 0, TimeSpan.FromSeconds(5)));

        dimensioner.Dispose();
        await Task.Delay(400);
        var afterDispose = readings;
        await Task.Delay(1000);

        Assert.Equal(afterDispose, readings);
    }

    [Fact]
    public void The_simulated_key_with_a_wrong_crc_reads_raw_but_is_no_key()
    {
        using var device = new MockHardwareKeyDevice(MockHardwareKeyDevice.Constants.Negative_Scenario_Wrong_Crc);

        Assert.Equal(MockHardwareKeyDevice.Constants.Negative_Scenario_Wrong_Crc, device.TryReadRaw());
        Assert.Null(device.TryReadHardwareKey());
        Assert.Throws<InvalidHardwareKeyException>(() => device.ReadHardwareKey());
    }
}
