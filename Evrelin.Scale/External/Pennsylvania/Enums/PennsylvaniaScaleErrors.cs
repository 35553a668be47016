/*
 * Names four numeric error codes, 41 through 44, as enum values.
 */
namespace Evrelin.Scale.External.Pennsylvania.Enums;

public enum PennsylvaniaScaleErrors
{
    UnderCapacity = 41,
    OverCapacity = 42,
    CorruptPacket = 43,
    NotLinear = 44,
}
