namespace Evrelin.Scale.Avalonia.Enums;

public enum DisplaySize
{
    Ten,
    ThreePointFive
}
