/*
 * Register error for the register taken from the request frame's bytes.
 */
namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

public class JrtInvalidRequestRegisterException(ushort register)
    : JrtInvalidRegisterExceptionBase(register, "request");
