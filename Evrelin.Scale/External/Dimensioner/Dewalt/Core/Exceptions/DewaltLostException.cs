/*
 * Signals a dropped connection: TryReadLine builds it from an interrupted read, and the triplet
 * adapter then cancels the port's token source so the port is restarted.
 */
using System.Runtime.Serialization;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Exceptions;

public class DewaltLostException : Exception
{
    public DewaltLostException()
    { }

    public DewaltLostException(string? message) : base(message)
    { }

    public DewaltLostException(string? message, Exception? innerException) : base(message, innerException)
    { }

    protected DewaltLostException(SerializationInfo info, StreamingContext context) : base(info, context)
    { }
}
