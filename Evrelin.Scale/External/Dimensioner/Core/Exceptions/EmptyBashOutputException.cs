/*
 * Serializable exception type for empty bash output. Its four constructors, including the
 * protected one used when deserializing, only forward to Exception.
 */
namespace Evrelin.Scale.External.Dimensioner.Core.Exceptions
{
    [Serializable]
    public class EmptyBashOutputException : Exception
    {
        public EmptyBashOutputException() { }
        public EmptyBashOutputException(string message) : base(message) { }
        public EmptyBashOutputException(string message, Exception innerException) : base(message, innerException) { }
        protected EmptyBashOutputException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
