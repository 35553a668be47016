/*
 * Connection states stored as a byte; Disconnected is 0 and therefore the default.
 */
namespace Evrelin.Scale.Enums
{
    public enum ConnectionState : byte
    {
        Disconnected,
        Connecting,
        Connected,
        Paused
    }
}
