/*
 * An exception that carries the integer error code of an error reported by the scale. ToException
 * builds it from a parsed error's code and message.
 */
namespace Evrelin.Scale.External.Pennsylvania.Exceptions;

public class PennsylvaniaErrorException : Exception
{
    public PennsylvaniaErrorException(int errorCode)
        => ErrorCode = errorCode;

    public PennsylvaniaErrorException(int errorCode, string message) : base(message)
        => ErrorCode = errorCode;

    public PennsylvaniaErrorException(int errorCode, string message, Exception innerException) : base(message, innerException)
        => ErrorCode = errorCode;

    /// <summary>
    /// This constructor does not set ErrorCode, so a deserialized instance reports zero.
    /// </summary>
    protected PennsylvaniaErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context) { }

    public int ErrorCode { get; }
}
