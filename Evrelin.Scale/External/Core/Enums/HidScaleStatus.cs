namespace Evrelin.Scale.External.Core.Enums;

public enum HidScaleStatus
{
    NoData,
    NotReady,
    OverWeight,
    UnderMinimalWeight,
    NegativeWeigh,
    UnknownWeighingError,
    OverCapacity,
    CanNotZero,
    CanNotTare
}
