using Evrelin.Scale.External.Core.Records;

namespace Evrelin.Scale.External.Core.Extensions;

public static class NamedUsbDeviceExtensions
{
    private static readonly string[] ScaleKeywords = ["scale", "weigh"];

    public static bool LooksLikeAScale(this NamedUsbDevice device)
    {
        return ScaleKeywords.Any(keyword =>
            (device.ProductName?.Contains(keyword, StringComparison.OrdinalIgnoreCase) ?? false)
            || (device.Device.Manufacturer?.Contains(keyword, StringComparison.OrdinalIgnoreCase) ?? false));
    }

    public static NamedUsbDevice CleanName(this NamedUsbDevice device)
    {
        return new NamedUsbDevice(device.Device with { Manufacturer = Clean(device.Device.Manufacturer) }, Clean(device.ProductName));
    }

    private static string? Clean(string? name)
    {
        if (name is null)
        {
            return null;
        }

        var words = new string(name.Select(character => char.IsControl(character) ? ' ' : character).ToArray())
            .Split(' ', StringSplitOptions.RemoveEmptyEntries);

        return words.Length == 0 ? null : string.Join(' ', words);
    }
}
