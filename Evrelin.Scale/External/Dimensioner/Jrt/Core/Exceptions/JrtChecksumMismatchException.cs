/*
 * Reports a frame whose computed checksum differs from the received byte, with both shown as hex.
 */
using System;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

public class JrtChecksumMismatchException(byte actualChecksumByte, byte expectedChecksumByte)
    : Exception($"Mismatched checksum: 0x{actualChecksumByte:X2}, expected 0x{expectedChecksumByte:X2}");
