namespace Evrelin.Scale.Options.Models;

public class ThrottlingOptions
{
    public static string SectionName = "Throttling";

#pragma warning disable format

    public int SaveAppSettings      { get; set; }
    public int ScaleReadings        { get; set; }
    public int ScaleErrors          { get; set; }
    public int DimensionerReadings  { get; set; }
    public int DimensionerErrors    { get; set; }
    public int PackageDetectorReadings { get; set; }
    public int PackageDetectorErrors { get; set; }
    public int UsbEvents            { get; set; }

#pragma warning restore format

}
