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

            if (Enumerable.Range(0, offsetProbes).All(index => probe[start + index * bufferSize] == headerPrefix))
            {
                return ResultFactory.SuccessValue(offset);
            }
        }

        return ResultFactory.ErrorValue<int>($"No offset repeats the header 0x{headerPrefix:X2} every {bufferSize} bytes.", nameof(HidScaleStreamInspector));
    }
}
