namespace Evrelin.Scale.Avalonia.Enums;

public enum TareAction
{
    RestoreLast,
    ZeroOut,
    UseCurrentReading
}
