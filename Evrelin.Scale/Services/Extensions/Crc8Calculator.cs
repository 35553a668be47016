namespace Evrelin.Scale.Services.Extensions;

public enum Crc8Polynomial : byte
{
    Icode = 0x31
}

/// <summary>
/// CRC-8, most significant bit first, initial value 0, no final XOR.
/// </summary>
public class Crc8Calculator
{
    private readonly byte[] table = new byte[256];

    public Crc8Calculator(Crc8Polynomial polynomial)
    {
        for (var i = 0; i < table.Length; i++)
        {
            var crc = (byte)i;

            for (var bit = 0; bit < 8; bit++)
            {
                crc = (crc & 0x80) != 0
                    ? (byte)((crc << 1) ^ (byte)polynomial)
                    : (byte)(crc << 1);
            }

            table[i] = crc;
        }
    }

    public byte CalculateChecksum(byte[] bytes)
    {
        byte crc = 0;

        foreach (var value in bytes)
        {
            crc = table[crc ^ value];
        }

        return crc;
    }
}
