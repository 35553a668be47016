namespace Evrelin.Scale.Options.Models;

public class DimensionalFactorsOptions
{
    public static string SectionName = "DimensionalFactors";
}
