/*
 * Register error for the register word read from a response frame.
 */
namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

public class JrtInvalidResponseRegisterException(ushort register)
    : JrtInvalidRegisterExceptionBase(register, "response");
