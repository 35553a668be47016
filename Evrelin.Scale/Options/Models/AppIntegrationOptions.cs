namespace Evrelin.Scale.Options.Models;

public class AppIntegrationOptions
{
    public static string SectionName = "AppIntegration";

    public bool UseAppIntegration { get; set; }
    public bool UsePennsylvaniaScale { get; set; }
    public bool UseSimulatedDevices { get; set; }
}
