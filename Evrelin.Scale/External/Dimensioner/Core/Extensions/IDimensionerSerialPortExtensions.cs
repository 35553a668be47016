/*
 * Maps each dimensioner serial port to its axis, which may be null, and copies the results into a
 * list.
 */
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;

namespace Evrelin.Scale.External.Dimensioner.Core.Extensions;

public static class IDimensionerSerialPortExtensions
{
    public static IEnumerable<DimensionerAxis?> ToAxes(this IEnumerable<IDimensionerSerialPort> source)
    {
        return source.Select(port => port.Axis).ToList();
    }
}
