/*
 * The two connection roles, Sender and Receiver; Sender is the default 0.
 */
namespace Evrelin.Scale.Enums
{
    public enum ConnectionKind
    {
        Sender,
        Receiver
    }
}
