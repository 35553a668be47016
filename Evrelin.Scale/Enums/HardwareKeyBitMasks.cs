/*
 * Masks for the fields packed into a raw hardware key stored as a long. AND-ing the raw value with
 * a mask isolates one field, which must then be shifted right to its lowest set bit. The masks do
 * not overlap, and bits 8 to 10 fall outside all of them.
 */
namespace Evrelin.Scale.Enums;

public enum HardwareKeyBitMasks : long
{
    Header = 0xFF_00_00_00_00_00L,
    /// <summary>
    /// Four bits, 36 to 39: shifting the masked value right by 36 gives a number from 0 to 15.
    /// </summary>
    ProductionMonth = 0x00_F0_00_00_00_00L,
    ProductionYear = 0x00_0F_E0_00_00_00L,
    DeviceVersion = 0x00_00_1F_C0_00_00L,
    WeightSensorVersion = 0x00_00_00_38_00_00L,
    DimensionerVersion = 0x00_00_00_07_00_00L,
    /// <summary>
    /// Each flag is a single bit, so a non-zero masked value means the feature is present.
    /// </summary>
    HasNfc = 0x00_00_00_00_00_80_00L,
    HasAccelerometer = 0x00_00_00_00_00_40_00L,
    HasAmbilight = 0x00_00_00_00_00_20_00L,
    HasPackageDetector = 0x00_00_00_00_00_10_00L,
    ProductionPlace = 0x00_00_00_00_00_08_00L,
    /// <summary>
    /// The lowest eight bits.
    /// </summary>
    Crc8 = 0x00_00_00_00_00_00_FF
}
