/*
 * Exception type for a dimensioner port that cannot be found. Its four constructors, including the
 * protected serialization one, only forward to Exception.
 */
namespace Evrelin.Scale.External.Dimensioner.Core.Exceptions
{
    public class DimensionerPortNotFoundException : Exception
    {
        public DimensionerPortNotFoundException() { }

        public DimensionerPortNotFoundException(string message) : base(message) { }

        public DimensionerPortNotFoundException(string message, Exception innerException) : base(message, innerException) { }

        protected DimensionerPortNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
