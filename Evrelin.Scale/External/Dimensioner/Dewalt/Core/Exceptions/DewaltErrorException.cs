using System.Runtime.Serialization;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Exceptions;

// Represents an exception received from Dewalt error messages.
// Only a single error message is supported.
public class DewaltErrorException : Exception
{
    /// <summary>
    /// Every constructor except the serialization one sets ErrorCode. That one never assigns it, so
    /// it stays 0.
    /// </summary>
    public DewaltErrorException(int errorCode)
    {
        ErrorCode = errorCode;
    }

    public DewaltErrorException(int errorCode, string? message) : base(message)
    {
        ErrorCode = errorCode;
    }

    public DewaltErrorException(int errorCode, string? message, Exception? innerException)
        : base(message, innerException)
    {
        ErrorCode = errorCode;
    }

    protected DewaltErrorException(SerializationInfo info, StreamingContext context) : base(info, context)
    { }

    public int ErrorCode { get; }
}
