/*
 * Turns a 64-bit hardware key into a HardwareKey record once its CRC-8 and header byte are
 * confirmed. TryParse signals failure with false and a null record, and Parse wraps it and throws
 * InvalidHardwareKeyException instead. Fields are read through BitMaskHelper with the same masks
 * HardwareKeyConstructor writes with.
 */
using Evrelin.Scale.Core.Exceptions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using System.Diagnostics.CodeAnalysis;

namespace Evrelin.Scale.Helpers;

public static class HardwareKeyParser
{
    public static HardwareKey Parse(long hardwareKey)
    {
        if(!TryParse(hardwareKey, out var parsed))
        {
            // The X8 format pads to at least eight hex digits, and a larger key prints all of its
            // digits.
            throw new InvalidHardwareKeyException(hardwareKey, $"'{hardwareKey:X8}' is an invalid or corrupted hardware key!");
        }

        return parsed;
    }

    public static bool TryParse(long hardwareKey, [NotNullWhen(true)] out HardwareKey parsed)
    {
        parsed = null;

        // validate the CRC hash
        if(!HardwareKeyHelper.ValidateCrc(hardwareKey))
        {
            return false;
        }

        // check the magic byte
        var header = BitMaskHelper.ExtractByte(hardwareKey, HardwareKeyBitMasks.Header);
        // Only keys that pass both the CRC check and this header comparison reach field
        // extraction.
        if(header != HardwareKeyHelper.HeaderByte)
        {
            return false;
        }

        // parse the key
        var productionMonth = BitMaskHelper.ExtractInteger(hardwareKey, HardwareKeyBitMasks.ProductionMonth);
        var productionYear = BitMaskHelper.ExtractInteger(hardwareKey, HardwareKeyBitMasks.ProductionYear);
        // Enum fields are not checked against defined members, so numbers with no named value are
        // kept as they are.
        var deviceVersion = BitMaskHelper.ExtractEnum<HardwareKeyDeviceVersion>(hardwareKey, HardwareKeyBitMasks.DeviceVersion);
        var weightSensorVersion = BitMaskHelper.ExtractEnum<WeightSensorKind>(hardwareKey, HardwareKeyBitMasks.WeightSensorVersion);
        var dimensionerVersion = BitMaskHelper.ExtractEnum<DimensionerKind>(hardwareKey, HardwareKeyBitMasks.DimensionerVersion);
        var hasNfc = BitMaskHelper.ExtractBoolean(hardwareKey, HardwareKeyBitMasks.HasNfc);
        var hasAccelerometer = BitMaskHelper.ExtractBoolean(hardwareKey, HardwareKeyBitMasks.HasAccelerometer);
        var hasAmbilight = BitMaskHelper.ExtractBoolean(hardwareKey, HardwareKeyBitMasks.HasAmbilight);
        var hasPackageDetector = BitMaskHelper.ExtractBoolean(hardwareKey, HardwareKeyBitMasks.HasPackageDetector);
        var productionPlace = BitMaskHelper.ExtractEnum<ProductionPlace>(hardwareKey, HardwareKeyBitMasks.ProductionPlace);
        var crc = BitMaskHelper.ExtractByte(hardwareKey, HardwareKeyBitMasks.Crc8);

        // The arguments are positional, so their order must follow the HardwareKey constructor.
        parsed = new(
            hardwareKey,
            header,
            productionMonth,
            productionYear,
            deviceVersion,
            weightSensorVersion,
            dimensionerVersion,
            hasNfc,
            hasAccelerometer,
            hasAmbilight,
            hasPackageDetector,
            productionPlace,
            crc);

        return true;
    }
}
