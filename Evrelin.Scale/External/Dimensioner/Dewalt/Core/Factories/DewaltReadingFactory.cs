/*
 * Builds Dewalt readings, errors and results for the parsers, where each result helper fills at
 * most one of the result's two slots, the reading or the error.
 */
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Factories;

public static class DewaltReadingFactory
{
    public static DewaltReading Reading(double value, DimensionUnits unit)
    => new(value, unit);

    public static DewaltReadingResult ReadingResult(double value, DimensionUnits unit)
        => Result(Reading(value, unit));

    public static DewaltError Error(int errorCode)
        => new(errorCode);

    public static DewaltReadingResult ErrorResult(int errorCode)
        => Result(Error(errorCode));

    public static DewaltReadingResult Result(DewaltReading reading) => new(reading, null);
    public static DewaltReadingResult Result(DewaltError error) => new(null, error);
    /// <summary>
    /// Being expression-bodied, this returns a new result with neither a reading nor an error on
    /// every access.
    /// </summary>
    public static DewaltReadingResult EmptyResult => new(null, null);

}
