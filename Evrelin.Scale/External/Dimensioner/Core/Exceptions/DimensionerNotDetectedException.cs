namespace Evrelin.Scale.External.Dimensioner.Core.Exceptions
{
    /// <summary>
    /// This exception is thrown when dimensioner automatic port detection fails.
    /// </summary>
    public class DimensionerNotDetectedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the DimensionerNotDetectedException class.
        /// </summary>
        public DimensionerNotDetectedException() { }

        /// <summary>
        /// Initializes a new instance of the DimensionerNotDetectedException class with a specified error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public DimensionerNotDetectedException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the DimensionerNotDetectedException class with a specified error message and inner exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The inner exception that caused this exception to be thrown.</param>
        public DimensionerNotDetectedException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the DimensionerNotDetectedException class with serialized data.
        /// </summary>
        /// <param name="info">The SerializationInfo containing the serialized information.</param>
        /// <param name="context">The StreamingContext that indicates the source and destination of the serialized stream.</param>
        protected DimensionerNotDetectedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
