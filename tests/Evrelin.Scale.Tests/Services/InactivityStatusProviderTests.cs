using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Services.Providers;

namespace Evrelin.Scale.Tests.Services;

public class InactivityStatusProviderTests
{
    private static readonly DateTime Start = new(2026, 1, 1, 12, 0, 0);
    private static readonly DateTime Now = Start.AddMinutes(5);
    private static readonly TimeSpan Interval = TimeSpan.FromMinutes(3);

    // One reading every 10 s over 5 minutes; reading i is taken at Start + 10 s * i.
    private static InactivityStatusProvider Collect(Func<int, double> weightAt, Func<int, double> heightAt)
    {
        var provider = new InactivityStatusProvider(100);

        for (var i = 0; i <= 30; i++)
        {
            provider.CollectReading(Start.AddSeconds(10 * i), new Weight(WeightUnits.Pounds, weightAt(i)), new Dimensions(DimensionUnits.Inches, 12, 8, heightAt(i)));
        }

        return provider;
    }

    [Fact]
    public void Readings_that_stay_still_over_the_interval_are_inactive()
    {
        var provider = Collect(i => 10 + i % 2 * 0.2, _ => 6);

        var (message, isInactive) = provider.IsInactive(Now, Interval);

        Assert.True(isInactive, message);
    }

    [Fact]
    public void A_package_put_on_the_scale_in_the_last_minute_keeps_the_device_active()
    {
        var provider = Collect(i => i < 27 ? 10 : 25, _ => 6);

        Assert.False(provider.IsInactive(Now, Interval).isInactive);
    }

    [Fact]
    public void A_height_change_early_in_the_interval_keeps_the_device_active()
    {
        var provider = Collect(_ => 10, i => i <= 15 ? 2 : 8);

        Assert.False(provider.IsInactive(Now, Interval).isInactive);
    }

    [Fact]
    public void Readings_that_do_not_reach_back_over_the_interval_are_not_judged_inactive()
    {
        var provider = Collect(_ => 10, _ => 6);

        var (message, isInactive) = provider.IsInactive(Now, TimeSpan.FromMinutes(10));

        Assert.False(isInactive);
        Assert.StartsWith("No readings within", message);
    }
}
