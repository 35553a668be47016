namespace Evrelin.Scale.Options.Models;

/// <summary>
/// The addresses of the servers the app talks to, and the address it pings to tell whether the network is up.
/// </summary>
public class ApiOptions
{
    public static string SectionName = "Api";

    public string MeasurementsUrl { get; set; } = string.Empty;
    public string WeighingServiceUrl { get; set; } = string.Empty;
    public string HubUrl { get; set; } = string.Empty;
    public string PingAddress { get; set; } = string.Empty;
}
