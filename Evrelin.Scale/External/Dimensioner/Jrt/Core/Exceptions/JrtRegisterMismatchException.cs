/*
 * Raised when a response register neither equals the request register nor is an accepted reply to
 * a StartReg request.
 */
using System;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

public class JrtRegisterMismatchException(JrtHardwareRegister requestRegister, JrtHardwareRegister responseRegister)
    : Exception($"Register mismatch between request and response data: {requestRegister} & {responseRegister}");
