/*
 * Reads the first two bytes as a big-endian word. On a little-endian host, [0x00, 0x22] gives
 * 0x0022.
 */
using System;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Extensions;

public static class ByteCollectionExtensions
{
    public static ushort ToUShort(this byte[] source)
    {
        return BitConverter.ToUInt16([source[1], source[0]]);
    }
}
