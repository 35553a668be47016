/*
 * HardwareKey holds a device's raw 64-bit key next to fields already split out of it: header,
 * production date, device version, sensor and dimensioner kinds, four feature flags, production
 * place and a CRC-8 byte. The record itself does no decoding and does not check the CRC against
 * Raw. ToHex and ToBinary render only the raw value. ToString lists every field plus the derived
 * four-digit year.
 */
namespace Evrelin.Scale.Core.Records;

using Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

public record HardwareKey(
    long Raw,
    byte Header,
    int ProductionMonth,
    int ProductionYear,
    HardwareKeyDeviceVersion DeviceVersion,
    WeightSensorKind WeightSensorKind,
    DimensionerKind DimensionerKind,
    bool HasNfc,
    bool HasAccelerometer,
    bool HasAmbilight,
    bool HasPackageDetector,
    ProductionPlace ProductionPlace,
    byte Crc8)
{
    // Production Year = byte + 2000

    public int ProductionYearFourDigits => 2000 + ProductionYear;

    /// <summary>
    /// X8 pads to at least eight hex digits but prints more when needed, e.g. 255 gives "000000FF",
    /// while a negative Raw prints all sixteen two's-complement digits.
    /// </summary>
    public string ToHex() => string.Format("{0:X8}", Raw);
    public string ToBinary() => string.Join(string.Empty, ToBits());

    /// <summary>
    /// BitArray puts each byte's least significant bit first, so on little-endian machines Take(48)
    /// keeps the lowest 48 bits of Raw. Reverse then puts the most significant bit first, so Raw 5
    /// gives 45 zeros followed by "101".
    /// </summary>
    private IEnumerable<int> ToBits() =>
        new BitArray(BitConverter.GetBytes(Raw))
            .Cast<bool>()
            .Select(bit => bit ? 1 : 0)
            .Take(sizeof(long) * 6)
            .Reverse()
            .ToList();

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("HardwareKey");
        stringBuilder.Append(" { ");

        if (this.PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    protected virtual bool PrintMembers(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        
        builder.Append("Raw = ");
        builder.Append(this.Raw);
        builder.Append(", Header = ");
        builder.Append(this.Header);
        builder.Append(", ProductionMonth = ");
        builder.Append(this.ProductionMonth);
        builder.Append(", ProductionYear = ");
        builder.Append(this.ProductionYear);
        builder.Append(", DeviceVersion = ");
        builder.Append(this.DeviceVersion);
        builder.Append(", WeightSensorKind = ");
        builder.Append(this.WeightSensorKind);
        builder.Append(", DimensionerKind = ");
        builder.Append(this.DimensionerKind);
        builder.Append(", HasNfc = ");
        // Booleans print as "True" or "False".
        builder.Append(this.HasNfc.ToString());
        builder.Append(", HasAccelerometer = ");
        builder.Append(this.HasAccelerometer.ToString());
        builder.Append(", HasAmbilight = ");
        builder.Append(this.HasAmbilight.ToString());
        builder.Append(", HasPackageDetector = ");
        builder.Append(this.HasPackageDetector.ToString());
        builder.Append(", ProductionPlace = ");
        builder.Append(this.ProductionPlace);
        builder.Append(", Crc8 = ");
        builder.Append(this.Crc8);
        // Appended after the positional fields, so it is the one derived value in the output.
        builder.Append(", ProductionYearFourDigits = ");
        builder.Append(this.ProductionYearFourDigits);
        
        return true;
    }
}
