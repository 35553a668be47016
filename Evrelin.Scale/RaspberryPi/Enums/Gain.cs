/*
 * Values are the total clock ticks per read, choosing the gain.
 */
namespace Evrelin.Scale.RaspberryPi.Enums;



public enum Gain: ushort
{
    Times128 = 25,
    Times32 = 26,
    Times64 = 27
}
