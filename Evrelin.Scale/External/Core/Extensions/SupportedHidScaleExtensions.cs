using Evrelin.Scale.External.Core.Records;

namespace Evrelin.Scale.External.Core.Extensions;

public static class SupportedHidScaleExtensions
{
    public static IEnumerable<SupportedHidScale> ValidateNames(this IEnumerable<SupportedHidScale> supportedHidScales, IEnumerable<NamedUsbDevice> connectedDevices)
    {
        var devices = connectedDevices.ToList();

        return supportedHidScales
            .Where(scale => devices.Any(device => device.Device.UsbId == scale.UsbId && NamesAgree(scale, device)))
            .ToList();
    }

    public static SupportedHidScale? Find(this IEnumerable<SupportedHidScale> supportedHidScales, UsbId usbId)
    {
        return supportedHidScales.FirstOrDefault(scale => scale.UsbId == usbId);
    }

    private static bool NamesAgree(SupportedHidScale scale, NamedUsbDevice device)
    {
        var deviceWords = Words(device.ProductName);

        if (deviceWords.Count == 0)
        {
            return true;
        }

        deviceWords.UnionWith(Words(device.Device.Manufacturer));

        return deviceWords.Overlaps(Words(scale.Name));
    }

    private static HashSet<string> Words(string? text)
    {
        var letters = (text ?? string.Empty).Select(character => char.IsLetterOrDigit(character) ? character : ' ').ToArray();

        return new HashSet<string>(new string(letters).Split(' ', StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase);
    }
}
