/*
 * Maps NaN doubles to null and passes every other value through unchanged.
 */
namespace Evrelin.Scale.Avalonia.Extensions;

public static class NumericExtensions
{
    public static double? NullIfNaN(this double value)
        => double.IsNaN(value)
            ? null
            : value;
}
