namespace Evrelin.Scale.Options.Models;

public class UpdateOptions
{
    public static string SectionName = "Updater";

    public string DownloadDirectory { get; set; } = string.Empty;
    public string UpdateFileName { get; set; } = string.Empty;
    public string ExtractTarget { get; set; } = string.Empty;
    public string ExtractLocation { get; set; } = string.Empty;
    public string UpdateApp { get; set; } = string.Empty;
    public string App { get; set; } = string.Empty;
    public string LaserSensorsService { get; set; } = string.Empty;
    public string ApiUrl { get; set; } = string.Empty;
}
