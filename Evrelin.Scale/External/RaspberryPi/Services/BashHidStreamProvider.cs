using EvnoLia.Results;

using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Records;
using Evrelin.Scale.External.RaspberryPi.Contracts;

namespace Evrelin.Scale.External.RaspberryPi.Services;

public sealed class BashHidStreamProvider : IHidStreamProvider
{
    private readonly IBashCommandService bashCommandService;

    public BashHidStreamProvider(IBashCommandService bashCommandService)
    {
        this.bashCommandService = bashCommandService;
    }

    public Result<Stream> TryOpenStream(UsbId usbId)
    {
        var hidId = $"HID_ID=0003:{usbId.VendorId:X8}:{usbId.ProductId:X8}";
        var command = $"for node in /sys/class/hidraw/hidraw*; do grep -qix '{hidId}' \"$node/device/uevent\" && echo \"${{node##*/}}\"; done; true";

        var nodesResult = bashCommandService.TryRun(command);

        if (!nodesResult.IsSuccessful)
        {
            return ResultFactory.Error<Stream>(nodesResult.Message ?? $"Looking up hidraw nodes for {usbId} failed.", nodesResult.Source);
        }

        var node = nodesResult.Data.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).FirstOrDefault();

        if (node is null)
        {
            return ResultFactory.Error<Stream>($"No /dev/hidraw device belongs to HID device {usbId}.", nameof(BashHidStreamProvider));
        }

        try
        {
            return ResultFactory.Success<Stream>(new FileStream($"/dev/{node}", FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            return ResultFactory.Error<Stream>($"Opening /dev/{node} failed: {exception.Message}", nameof(BashHidStreamProvider));
        }
    }
}
