namespace Evrelin.Scale.Options.Models;

public class TimerOptions
{
    public static string SectionName = "Timer";

#pragma warning disable format

    public TimeSpan CheckNetworkConnectionInterval { get; set; } = TimeSpan.FromSeconds(5);
    public TimeSpan CheckCurrentNetworkInterval { get; set; } = TimeSpan.FromSeconds(1);
    public TimeSpan InactivityInterval { get; set; } = TimeSpan.FromHours(2);
    public TimeSpan InactivityCheckResponseTimeout { get; set; } = TimeSpan.FromMinutes(1);
    public TimeSpan CheckForUpdatesInterval { get; set; } = TimeSpan.FromHours(1);
    public TimeSpan DeviceResilienceRetryDelayInSeconds { get; set; } = TimeSpan.FromSeconds(1);
    public TimeSpan AppIntegrationConnectionStatusInterval { get; set; } = TimeSpan.FromMinutes(10);

    public TimeSpan MeasurementsRefreshInterval { get; set; } = TimeSpan.FromMilliseconds(125);

#pragma warning restore format

}
