namespace Evrelin.Scale.External.Core.Enums;

public enum SupportedScaleReader
{
    Dymo,
    MettlerToledo
}
