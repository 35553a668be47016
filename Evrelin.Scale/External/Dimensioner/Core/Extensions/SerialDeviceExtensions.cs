/*
 * Parses a text line into a serial device made of a port name and a description, and filters
 * devices down to those whose description names a recognised USB serial chip.
 */
using System.Text.RegularExpressions;
using Evrelin.Scale.External.Dimensioner.Core.Factories;
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Extensions;

public static class SerialDeviceExtensions
{
    /// <summary>
    /// Each name is matched as a case-sensitive substring of the description, not by exact
    /// equality.
    /// </summary>
    private static readonly string[] RecognisedDeviceNames =
    [
        "PL2303",
        "CP210x",
        "CP2102",
        "CP2109",
        "CH340",
    ];

    public static SerialDevice? ToSerialDevice(this string source)
    {
        // The first run of non-space characters becomes the port name and everything after the
        // following whitespace becomes the description, so "/dev/ttyUSB1 Silicon Labs CP210x UART
        // Bridge" splits at the first space; a line with a single token fails to match and yields
        // null.
        var deviceRegex = new Regex(@"(?<PortName>[^\s]+)\s+(?<Description>.+)");

        var match = deviceRegex.Match(source);

        if (!match.Success)
            return null;

        if (!match.Groups.TryGetValue("PortName", out var portNameGroup) || !match.Groups.TryGetValue("Description", out var descriptionGroup))
            return null;

        if (portNameGroup == null || descriptionGroup == null)
            return null;

        var portName = portNameGroup.Value;

        var description = descriptionGroup.Value;

        return SerialDeviceFactory.Create(portName, description);
    }

    public static IEnumerable<SerialDevice> OnlySupportedDevices(this IEnumerable<SerialDevice> source)
    {
        return source.Where(device => device.Description.IsRecognisedDevice()).ToList();
    }

    private static bool IsRecognisedDevice(this string source)
    {
        return RecognisedDeviceNames.Any(source.Contains);
    }
}
