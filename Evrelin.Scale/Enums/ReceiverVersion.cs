/*
 * Receiver versions stored as a byte; Unknown is 0 and therefore the default.
 */
namespace Evrelin.Scale.Enums
{
    public enum ReceiverVersion : byte
    {
        Unknown,
        Prototype,
        RC,
        V1,
    }
}
