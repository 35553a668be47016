/*
 * Converts parsed scale output into shared types. A reading becomes a Weight through the factory
 * method for its unit, and an error becomes a PennsylvaniaErrorException.
 */
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Pennsylvania.Exceptions;
using Evrelin.Scale.External.Pennsylvania.Records;

namespace Evrelin.Scale.External.Pennsylvania.Extensions;

public static class PennsylvaniaReadingResultExtensions
{
    /// <summary>
    /// Only kilograms, grams and pounds map. Any other unit throws ArgumentException, which
    /// ReadAsync's general catch passes to ErrorReceived.
    /// </summary>
    public static Weight ToWeight(this PennsylvaniaReading source) => source.Unit switch
    {
        WeightUnits.Kilograms => WeightFactory.Kilograms(source.Value),
        WeightUnits.Grams => WeightFactory.Grams(source.Value),
        WeightUnits.Pounds => WeightFactory.Pounds(source.Value),
        _ => throw new ArgumentException($"Invalid weight unit provided {source.Unit}"),
    };

    public static Exception ToException(this PennsylvaniaError source)
        => new PennsylvaniaErrorException(source.ErrorCode, source.Message);
}
