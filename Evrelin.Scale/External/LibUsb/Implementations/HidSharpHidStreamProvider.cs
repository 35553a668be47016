using HidSharp;

using EvnoLia.Results;

using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Records;
using Evrelin.Scale.External.LibUsb.Contracts;

namespace Evrelin.Scale.External.LibUsb.Implementations;

public sealed class HidSharpHidStreamProvider : IHidStreamProvider
{
    private readonly IHidSharpHidEnumeratorService hidEnumeratorService;

    public HidSharpHidStreamProvider(IHidSharpHidEnumeratorService hidEnumeratorService)
    {
        this.hidEnumeratorService = hidEnumeratorService;
    }

    public Result<Stream> TryOpenStream(UsbId usbId)
    {
        var deviceResult = hidEnumeratorService.FindRawUsbDevice(usbId);

        if (!deviceResult.IsSuccessful)
        {
            return ResultFactory.Error<Stream>(deviceResult.Message ?? $"No HID device {usbId} is connected.", deviceResult.Source);
        }

        if (!deviceResult.Data.TryOpen(out HidStream stream))
        {
            return ResultFactory.Error<Stream>($"Opening HID device {usbId} failed.", nameof(HidSharpHidStreamProvider));
        }

        stream.ReadTimeout = Timeout.Infinite;
        return ResultFactory.Success<Stream>(stream);
    }
}
