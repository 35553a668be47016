/*
 * Distance pairs a numeric value with a dimension unit and offers two fixed-width text forms and
 * unit-aware addition and subtraction. When operands differ in unit, the right one is converted
 * into the left one's unit first, so results always carry the left operand's unit.
 */
namespace Evrelin.Scale.Core.Records;

using Enums;
using Extensions;
using System;
using System.Runtime.CompilerServices;
using System.Text;

public record Distance(double Value, DimensionUnits Unit)
{
    /// <summary>
    /// Zero in the unit enum's default member.
    /// </summary>
    public static readonly Distance Empty = new Distance(0, default);

    public override string ToString() => Format();

    /// <summary>
    /// Right-aligns to at least five characters with three culture-formatted decimals, e.g. 3.5
    /// gives "3.500" followed by the unit text.
    /// </summary>
    public string Format() => string.Format("{0,5:N3} {1}", Value, Unit.FormatValue());
    /// <summary>
    /// Floors before formatting, so 12.9 shows as "   12" and -1.2 as "   -2".
    /// </summary>
    public string FormatLessPrecise() => string.Format("{0,5:N0} {1}", Math.Floor(Value), Unit.FormatValue());

    /// <summary>
    /// Either null operand throws; otherwise b is converted with In into a's unit and added.
    /// </summary>
    public static Distance operator +(Distance a, Distance b) =>
        (a ?? throw new ArgumentNullException(nameof(a)), b ?? throw new ArgumentNullException(nameof(b))) switch
        {
            var (distance, other) when (distance.Unit != other.Unit) => distance + other.In(distance.Unit),
            var (distance, other) => new Distance(distance.Value + other.Value, distance.Unit)
        };

    public static Distance operator -(Distance a, Distance b) =>
        (a ?? throw new ArgumentNullException(nameof(a)), b ?? throw new ArgumentNullException(nameof(b))) switch
        {
            var (distance, other) when (distance.Unit != other.Unit) => distance - other.In(distance.Unit),
            var (distance, other) => new Distance(distance.Value - other.Value, distance.Unit)
        };

    /// <summary>
    /// Only the record's own printing uses this, since ToString returns Format instead.
    /// </summary>
    protected virtual bool PrintMembers(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append("Value = ");
        builder.Append(Value);
        builder.Append(", Unit = ");
        builder.Append(Unit);

        return true;
    }
}
