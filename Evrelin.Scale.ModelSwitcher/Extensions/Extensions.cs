/*
 * Turns a user-supplied "0x…" argument into raw key bytes. ResolveHexStringKey extracts the hex
 * digits, and AsciiToHex pairs those digits into bytes with the most significant byte first.
 * PadLong then left-pads the result to eight bytes so it can be read as a long.
 */
using System.Buffers.Text;
using System.Text.RegularExpressions;
using Evrelin.Scale.Common;
using Evrelin.Scale.Common.Helpers;

namespace Evrelin.Scale.ModelSwitcher.Extensions;

public static class Extensions
{
    public static string ResolveHexStringKey(this string source)
    {
        var regex = new Regex("0x(?<Key>[0-9a-fA-F]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        var matches = regex.Matches(source);

        // Exactly one 0x-prefixed match is required, so input with no key is rejected, and so is
        // input holding two keys.
        if (matches.Count != 1)
        {
            throw new ArgumentException("Invalid key format: " + source);
        }

        matches[0].Groups.TryGetValue("Key", out Group key);

        if (key == null || !key.Success)
        {
            throw new ArgumentException("Failed to resolve regex on key: " + source);
        }

        return key.Value;
    }

    public static byte[] AsciiToHex(this string source)
    {
        // Input with an odd number of digits gets one leading zero, e.g. "ABC" becomes "0ABC" and
        // then the bytes 0x0A, 0xBC.
        return source
            .PadLeft(source.Length + source.Length % 2, '0')
            .ToByteArray()
            .Chunk(2)
            .Select(c => c.AsciiToHexByte()).ToArray();
    }

    public static byte[] PadLong(this byte[] source)
    {
        // Prepends zero bytes up to a total of eight, e.g. six key bytes gain two leading zeros.
        // More than eight bytes gives Range a negative count, which throws.
        return Enumerable
            .Concat(Enumerable.Range(0, 8 - source.Length).Select(i => (byte)0).ToList(), source)
            .ToArray();
    }

    private static byte[] ToByteArray(this string source)
    {
        return source.ToCharArray().Select(c => (byte)c).ToArray();
    }

    private static byte AsciiToHexByte(this byte[] source)
    {
        // Each two-character chunk is parsed as one hex byte, and the regex upstream lets only hex
        // digits reach this parse.
        return byte.Parse(source.ByteToString(), System.Globalization.NumberStyles.HexNumber);
    }

    private static string ByteToString(this byte[] source)
    {
        return System.Text.Encoding.UTF8.GetString(source, 0, source.Length);
    }
}
