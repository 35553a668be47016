/*
 * Reads and writes bit fields in a 64-bit hardware key, each field named by a HardwareKeyBitMasks
 * mask; the typed helpers only convert to and from the two shared mask routines.
 */
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Helpers;

public static class BitMaskHelper
{
    public static int ExtractByMask(long data, long mask)
    {
        var value = data & mask;
        // Shifting mask and value together until the mask's lowest bit is set moves the field to
        // bit 0: mask 0xF0 on 0xAB gives 0xA0, then 0xA. A zero mask never sets bit 0, so the mask
        // must be nonzero.
        while((mask & 1) == 0)
        {
            mask >>= 1;
            value >>= 1;
        }

        return (int)value;
    }

    public static void SetByMask(ref long incompleteHardwareKey, long data, long mask)
    {
        var value = data;
        // The inverse shift puts data at the field's position; it is ORed in without clearing or
        // clipping, so the field must start as zero and data must fit the mask width.
        while((mask & 1) == 0)
        {
            mask >>= 1;
            value <<= 1;
        }

        incompleteHardwareKey |= value;
    }

    public static byte ExtractByte(long hardwareKey, HardwareKeyBitMasks feature)
    {
        return (byte)ExtractByMask(hardwareKey, (long)feature);
    }

    public static int ExtractInteger(long hardwareKey, HardwareKeyBitMasks feature)
    {
        return ExtractByMask(hardwareKey, (long)feature);
    }

    public static TEnum ExtractEnum<TEnum>(long hardwareKey, HardwareKeyBitMasks feature) where TEnum : Enum
    {
        var extractedValue = ExtractByMask(hardwareKey, (long)feature);
        // Enum.ToObject accepts numbers with no named member, so unknown field values pass through
        // unchanged.
        return (TEnum)Enum.ToObject(typeof(TEnum), extractedValue);
    }

    public static bool ExtractBoolean(long hardwareKey, HardwareKeyBitMasks feature)
    {
        return ExtractByMask(hardwareKey, (long)feature) != 0;
    }

    public static void SetByte(ref long incompleteHardwareKey, byte data, HardwareKeyBitMasks feature)
    {
        SetByMask(ref incompleteHardwareKey, data, (long)feature);
    }

    public static void SetInteger(ref long incompleteHardwareKey, int data, HardwareKeyBitMasks feature)
    {
        SetByMask(ref incompleteHardwareKey, data, (long)feature);
    }

    public static void SetEnum<TEnum>(ref long incompleteHardwareKey, TEnum data, HardwareKeyBitMasks feature) where TEnum : Enum
    {
        SetByMask(ref incompleteHardwareKey, Convert.ToInt64(data), (long)feature);
    }

    public static void SetBoolean(ref long incompleteHardwareKey, bool data, HardwareKeyBitMasks feature)
    {
        SetByMask(ref incompleteHardwareKey, Convert.ToInt64(data), (long)feature);
    }
}
