/*
 * Shared base for register errors. The message embeds the location word and the register as four
 * lowercase hex digits, such as 0x0024.
 */
using System;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

public abstract class JrtInvalidRegisterExceptionBase : Exception
{
    private readonly ushort register;

    protected JrtInvalidRegisterExceptionBase(ushort register, string location)
        : base($"Invalid {location} register encountered: 0x{register:x4}")
    {
        this.register = register;
    }
}
