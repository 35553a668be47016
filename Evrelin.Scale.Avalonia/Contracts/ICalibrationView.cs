namespace Evrelin.Scale.Avalonia.Contracts;

public interface ICalibrationView
{
    bool UsePartialCalibration { get; set; }
}
