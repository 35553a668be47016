using Evrelin.Scale.Enums;
using Evrelin.Scale.Core.Models;
using Evrelin.Scale.Options.Extensions;

namespace Evrelin.Scale.Options.Models;

public class ContainerOptions
{
    public static string SectionName = "Container";

    public DimensionUnits? Unit { get; set; }
    public double? X { get; set; }
    public double? Y { get; set; }
    public double? Z { get; set; }
    public Weight? Tare { get; set; }

    public bool IsCalibrated => !this.IsAnySideNullOrZero();
}
