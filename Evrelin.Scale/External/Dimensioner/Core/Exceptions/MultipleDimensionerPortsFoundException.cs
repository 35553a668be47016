/*
 * Exception type for finding more than one dimensioner port. Its four constructors, including the
 * protected serialization one, only pass their arguments to Exception.
 */
namespace Evrelin.Scale.External.Dimensioner.Core.Exceptions
{
    public class MultipleDimensionerPortsFoundException : Exception
    {
        public MultipleDimensionerPortsFoundException() { }

        public MultipleDimensionerPortsFoundException(string message) : base(message) { }

        public MultipleDimensionerPortsFoundException(string message, Exception innerException) : base(message, innerException) { }

        protected MultipleDimensionerPortsFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
