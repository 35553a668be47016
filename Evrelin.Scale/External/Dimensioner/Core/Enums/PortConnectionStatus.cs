/*
 * Connection state of a port: Unknown, which is the default value, or Ok.
 */
namespace Evrelin.Scale.External.Dimensioner.Core.Enums
{
    public enum PortConnectionStatus
    {
        Unknown,
        Ok
    }
}
