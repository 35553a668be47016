/*
 * Reports a short read, giving how many bytes arrived against how many were needed.
 */
using System;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

public class InsufficientBytesReadException(int readBytesCount, int expectedBytesCount)
    : Exception($"Insufficient bytes read: {readBytesCount}, expected {expectedBytesCount}");
