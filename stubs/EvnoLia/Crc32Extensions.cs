// Stand-in for the maker's EvnoLia.Security.Cryptography library (not served): the CRC used as a machine's serial number.
using System.Text;

namespace EvnoLia.Security.Cryptography.Extensions;

public static class Crc32Extensions
{
    private const uint Polynomial = 0x04C11DB7;

    /// <summary>
    /// CRC-32/MPEG-2 (most significant bit first, initial value 0xFFFFFFFF, no final XOR) of the UTF-8 text,
    /// zero-padded to whole 32-bit words, as eight hex digits.
    /// </summary>
    public static string Crc32MpegWithPadding(this string source)
    {
        var bytes = Encoding.UTF8.GetBytes(source);
        Array.Resize(ref bytes, (bytes.Length + 3) / 4 * 4);

        var crc = 0xFFFFFFFFu;

        foreach (var value in bytes)
        {
            crc ^= (uint)value << 24;

            for (var bit = 0; bit < 8; bit++)
            {
                crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ Polynomial : crc << 1;
            }
        }

        return crc.ToString("X8");
    }
}
