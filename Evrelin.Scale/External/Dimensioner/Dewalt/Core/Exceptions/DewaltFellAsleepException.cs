/*
 * Marks a read failure the loop can continue past: TryReadLine wraps an IOException in it, and the
 * triplet adapter returns early without cancelling the port.
 */
using System.Runtime.Serialization;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Exceptions;

// Represents an IO exception received from a Dimensioner error message.
public class DewaltFellAsleepException : Exception
{
    public DewaltFellAsleepException()
    { }

    public DewaltFellAsleepException(string? message) : base(message)
    { }

    public DewaltFellAsleepException(string? message, Exception? innerException) : base(message, innerException)
    { }

    protected DewaltFellAsleepException(SerializationInfo info, StreamingContext context) : base(info, context)
    { }
}
