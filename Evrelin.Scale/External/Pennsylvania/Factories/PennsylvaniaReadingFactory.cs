/*
 * Builds readings, errors and the result record that wraps them. Each Result overload fills one
 * side and leaves the other null, and callers use that null to tell a reading from an error.
 */
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Pennsylvania.Records;

namespace Evrelin.Scale.External.Pennsylvania.Factories;

public static class PennsylvaniaReadingFactory
{
    public static PennsylvaniaReading Reading(double value, WeightUnits unit) => new(value, unit);

    public static PennsylvaniaReadingResult ReadingResult(double value, WeightUnits unit) => Result(Reading(value, unit));

    public static PennsylvaniaError Error(int errorCode, string message) => new(errorCode, message);

    public static PennsylvaniaReadingResult ErrorResult(int errorCode, string message) => Result(Error(errorCode, message));

    public static PennsylvaniaReadingResult Result(PennsylvaniaReading reading) => new(reading, null!);

    public static PennsylvaniaReadingResult Result(PennsylvaniaError error) => new(null!, error);

    /// <summary>
    /// Both sides are null here, and each access creates a new instance because this is an
    /// expression-bodied property.
    /// </summary>
    public static PennsylvaniaReadingResult EmptyResult => new(null!, null!);
}
