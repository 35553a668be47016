/*
 * Reads one big-endian word and also hands back its raw bytes so that callers can fold them into
 * the frame checksum.
 */
using System.IO;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Extensions;

public static class BinaryReaderExtensions
{
    public static ushort ReadUShort(this BinaryReader source, out byte[] bytesRead)
    {
        // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so a short
        // read is turned into an exception here.
        bytesRead = source.ReadBytes(2);

        if (bytesRead.Length < 2)
        {
            throw new InsufficientBytesReadException(bytesRead.Length, 2);
        }

        return bytesRead.ToUShort();
    }
}
