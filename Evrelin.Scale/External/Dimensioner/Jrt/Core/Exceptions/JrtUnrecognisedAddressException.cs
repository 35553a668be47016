/*
 * Raised when a frame's address byte, with its top bit masked off, is not zero. The message shows
 * it as two hex digits.
 */
using System;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

public class JrtUnrecognisedAddressException : Exception
{
    private readonly byte address;

    public JrtUnrecognisedAddressException(byte address)
        : base($"Unrecognised address encountered: 0x{address:x2}")
    {
        this.address = address;
    }
}
