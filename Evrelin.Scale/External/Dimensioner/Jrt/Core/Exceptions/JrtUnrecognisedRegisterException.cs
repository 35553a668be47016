/*
 * Raised when a valid, matching response register has no payload decoder in the reader.
 */
using System;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

public class JrtUnrecognisedRegisterException(JrtHardwareRegister register)
    : Exception($"Unrecognised register: {register}");
