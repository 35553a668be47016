/*
 * Exception whose message reports a frame payload word count as unexpected.
 */
using System;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

public class JrtUnexpectedPayloadCountException(ushort payloadCount)
    : Exception($"Unexpected payload count: {payloadCount}");
