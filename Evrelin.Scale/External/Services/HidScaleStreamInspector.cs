using EvnoLia.Results;

using Evrelin.Scale.External.Contracts;

namespace Evrelin.Scale.External.Services;

public sealed class HidScaleStreamInspector : IHidScaleStreamInspector
{
    public ValueResult<int> DetermineOffsetInScaleOutputStream(BinaryReader reader, int bufferSize, int offsetProbes, byte headerPrefix)
    {
        if (bufferSize <= 0 || offsetProbes <= 0)
        {
            return ResultFactory.ErrorValue<int>($"Invalid probe shape: buffer size {bufferSize}, {offsetProbes} probes.", nameof(HidScaleStreamInspector));
        }

        byte[] probe;

        try
        {
            probe = reader.ReadBytes(bufferSize * offsetProbes);
        }
        catch (Exception exception) when (exception is IOException or ObjectDisposedException or TimeoutException)
        {
            return ResultFactory.ErrorValue<int>($"Reading the scale stream failed: {exception.Message}", nameof(HidScaleStreamInspector));
        }

        if (probe.Length < bufferSize * offsetProbes)
        {
            return ResultFactory.ErrorValue<int>($"The scale stream ended after {probe.Length} of {bufferSize * offsetProbes} bytes.", nameof(HidScaleStreamInspector));
        }

        for (var offset = 0; offset < bufferSize; offset++)
        {
            var start = offset;

            if (Enumerable.Range(0, offsetProbes).All(index => IsReportStart(probe, start + index * bufferSize, headerPrefix)))
            {
                return ResultFactory.SuccessValue(offset);
            }
        }

        return ResultFactory.ErrorValue<int>($"No offset repeats the header 0x{headerPrefix:X2} every {bufferSize} bytes.", nameof(HidScaleStreamInspector));
    }

    // A scale report starts with its id, then a status (1-8) and a unit (1-12) of the HID point-of-sale scale usages:
    // the id byte alone can't tell a report's start from a status or unit byte of the same value.
    private static bool IsReportStart(byte[] probe, int at, byte headerPrefix) =>
        probe[at] == headerPrefix
        && (at + 1 >= probe.Length || probe[at + 1] is >= 1 and <= 8)
        && (at + 2 >= probe.Length || probe[at + 2] is >= 1 and <= 12);
}
