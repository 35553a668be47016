/*
 * Checks that a hardware key's stored CRC-8 matches one recomputed from the rest of the key;
 * HardwareKeyConstructor uses the same routine to seal new keys.
 */
using Evrelin.Scale.Enums;
using Evrelin.Scale.Services.Extensions;

namespace Evrelin.Scale.Helpers;

public static class HardwareKeyHelper
{
    public const byte HeaderByte = (byte)'M';

    public static bool ValidateCrc(long hardwareKey)
    {
        var hardwareCrc = BitMaskHelper.ExtractByte(hardwareKey, HardwareKeyBitMasks.Crc8);
        var actualCrc = CalculatePayloadCrc(hardwareKey);
        return hardwareCrc == actualCrc;
    }

    public static byte CalculatePayloadCrc(long hardwareKey)
    {
        // remove all the CRC bits from the front of the bytes
        var hardwareKeyBytes = BitConverter.GetBytes(hardwareKey);
        // Keeps seven of the eight bytes and drops index 0, the least significant byte on
        // little-endian machines, where the constructor stores the CRC.
        var hardwareKeyNoCrcBytes = new byte[hardwareKeyBytes.Length - 1];
        Array.Copy(hardwareKeyBytes, 1, hardwareKeyNoCrcBytes, 0, hardwareKeyNoCrcBytes.Length);

        var crc = new Crc8Calculator(Crc8Polynomial.Icode).CalculateChecksum(hardwareKeyNoCrcBytes);
        return crc;
    }
}
