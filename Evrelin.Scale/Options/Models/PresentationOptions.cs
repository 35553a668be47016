using EnumFastToStringGenerated;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Options.Models;

public class PresentationOptions
{
    public static string SectionName = "Presentation";

    public bool AutoStartDevices { get; set; }
    public WeightUnits WeightUnit { get; set; } = WeightUnits.Pounds;
    public DimensionUnits DimensionUnit { get; set; } = DimensionUnits.Inches;
    public DimensionalFactor DimensionalFactor { get; set; }
    public bool NormalizeReadings { get; set; }
    public bool SleepOnInactivity { get; set; }
    public bool AllowPartialCalibration { get; set; }
    public bool ShowCalibrationErrors { get; set; } = true;
    public bool AutoSubmit { get; set; }

    public string? SelectedFilter { get; set; } = ReadingLogFilter.Order.ToDisplayFast();
    public string? SelectedMeasurementFilter { get; set; } = ProductMeasurementFilter.Product.ToDisplayFast();
}
