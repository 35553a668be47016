namespace Evrelin.Scale.Core.Exceptions;

public class InvalidHardwareKeyException : Exception
{
    public InvalidHardwareKeyException(long rawHardwareKey, string? message) : base(message)
    {
        RawHardwareKey = rawHardwareKey;
    }

    public InvalidHardwareKeyException(long rawHardwareKey, string? message, Exception? innerException) : base(message, innerException)
    {
        RawHardwareKey = rawHardwareKey;
    }

    public long RawHardwareKey { get; }
}
