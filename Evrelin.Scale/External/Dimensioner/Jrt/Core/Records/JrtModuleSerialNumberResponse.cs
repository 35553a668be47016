/*
 * Holds a module serial number as a sequence of 16-bit words. Equality compares the elements in
 * order, and the hash follows the same order, so two different sequences with equal contents still
 * match.
 */
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Extensions;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;

public sealed record JrtModuleSerialNumberResponse(IEnumerable<ushort> SerialNumber)
{
    public bool Equals(JrtModuleSerialNumberResponse? other)
    {
        if (other is null)
            return false;

        return SerialNumber.SequenceEqual(other.SerialNumber);
    }

    public override int GetHashCode() =>
        SerialNumber.SequentialValuesHash();
}
