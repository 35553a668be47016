/*
 * Packs production details and device feature flags into a 64-bit hardware key, then seals it with
 * a CRC-8 in its lowest byte. Each field is ORed into a zeroed key through BitMaskHelper, the
 * checksum is computed over the remaining bytes, and the low eight bits are replaced with it.
 * HardwareKeyParser reads this layout back.
 */
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Helpers;

public static class HardwareKeyConstructor
{
    public static long Construct(
        int year, 
        int month, 
        HardwareKeyDeviceVersion deviceVersion,
        WeightSensorKind weightSensorKind, 
        DimensionerKind dimensionerKind, 
        bool hasNfc, 
        bool hasAccelerometer, 
        bool hasAmbilight,
        bool hasPackageDetector,
        ProductionPlace productionPlace)
    {
        if(year < 2020 || year > 2099)
        {
            throw new ArgumentException("Invalid year", nameof(year));
        }

        if(month < 1 || month > 12)
        {
            throw new ArgumentException("Invalid month", nameof(month));
        }

        var baseCenturyYear = 2000;
        // Only two digits are stored: the checks above limit years to 2020 through 2099, which
        // become 20 through 99.
        var productionYear = year - baseCenturyYear;
        var productionMonth = month;

        long incompleteHardwareKey = 0;

        var headerByte = HardwareKeyHelper.HeaderByte;
        BitMaskHelper.SetByte(ref incompleteHardwareKey, headerByte, HardwareKeyBitMasks.Header);
        BitMaskHelper.SetInteger(ref incompleteHardwareKey, productionMonth, HardwareKeyBitMasks.ProductionMonth);
        BitMaskHelper.SetInteger(ref incompleteHardwareKey, productionYear, HardwareKeyBitMasks.ProductionYear);
        BitMaskHelper.SetEnum(ref incompleteHardwareKey, deviceVersion, HardwareKeyBitMasks.DeviceVersion);
        BitMaskHelper.SetEnum(ref incompleteHardwareKey, weightSensorKind, HardwareKeyBitMasks.WeightSensorVersion);
        BitMaskHelper.SetEnum(ref incompleteHardwareKey, dimensionerKind, HardwareKeyBitMasks.DimensionerVersion);
        BitMaskHelper.SetBoolean(ref incompleteHardwareKey, hasNfc, HardwareKeyBitMasks.HasNfc);
        BitMaskHelper.SetBoolean(ref incompleteHardwareKey, hasAccelerometer, HardwareKeyBitMasks.HasAccelerometer);
        BitMaskHelper.SetBoolean(ref incompleteHardwareKey, hasAmbilight, HardwareKeyBitMasks.HasAmbilight);
        BitMaskHelper.SetBoolean(ref incompleteHardwareKey, hasPackageDetector, HardwareKeyBitMasks.HasPackageDetector);
        BitMaskHelper.SetEnum(ref incompleteHardwareKey, productionPlace, HardwareKeyBitMasks.ProductionPlace);

        // On a little-endian machine CalculatePayloadCrc skips the least significant byte, so
        // whatever the low byte holds now does not affect the checksum.
        var crc = HardwareKeyHelper.CalculatePayloadCrc(incompleteHardwareKey);

        // Shifting right and then left by 8 clears the low byte before the checksum is ORed into
        // it.
        var hardwareKeyWithoutCrc = (incompleteHardwareKey >> 8) << 8;
        var hardwareKey = hardwareKeyWithoutCrc | crc;
        return hardwareKey;
    }
}
