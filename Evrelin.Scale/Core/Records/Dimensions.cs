/*
 * Holds three axis lengths in one unit, formats them as fixed-width text, and adds or subtracts
 * them axis by axis, converting the right operand into the left operand's unit first when the
 * units differ.
 */
using System;

using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Records;

public sealed record Dimensions(DimensionUnits Unit, double X, double Y, double Z)
{
    public static readonly Dimensions Empty = new(default, 0, 0, 0);

    public string Format() => $"{X,7:N3} x {Y,7:N3} x {Z,7:N3} {Unit.FormatValue()}";

    /// <summary>
    /// Floors each axis rather than rounding it, so 12.9 shows as 12 and -0.5 shows as -1.
    /// </summary>
    public string FormatLessPrecise() => $"{System.Math.Floor(X),7:N0} x {System.Math.Floor(Y),7:N0} x {System.Math.Floor(Z),7:N0} {Unit.FormatValue()}";

    public override string ToString() => Format();

    public static Dimensions operator +(Dimensions a, Dimensions b)
    {
        if(a is null) throw new ArgumentNullException(nameof(a));
        if(b is null) throw new ArgumentNullException(nameof(b));
        // Converts b into a's unit via In, then applies this operator again to the converted
        // value.
        if(a.Unit != b.Unit) return a + b!.In(a.Unit);
        var unit = a.Unit;
        var x = a.X + b.X;
        var y = a.Y + b.Y;
        var z = a.Z + b.Z;
        return new(unit, x, y, z);
    }

    public static Dimensions operator -(Dimensions a, Dimensions b)
    {
        if(a is null) throw new ArgumentNullException(nameof(a));
        if(b is null) throw new ArgumentNullException(nameof(b));
        if(a.Unit != b.Unit) return a - b!.In(a.Unit);
        var unit = a.Unit;
        var x = a.X - b.X;
        var y = a.Y - b.Y;
        var z = a.Z - b.Z;
        return new(unit, x, y, z);
    }
}
