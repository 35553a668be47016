/*
 * Converts parsed Dewalt records into shared scale types: a reading becomes a Distance in its own
 * unit, and a device error becomes an exception that the reading loop passes to its error event.
 */
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Exceptions;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Records;
using System;
using System.Linq;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Extensions;

public static class DewaltReadingExtensions
{
    /// <summary>
    /// Any unit other than centimeters or inches throws; readings parsed from device lines are
    /// always centimeters.
    /// </summary>
    public static Distance ToDistance(this DewaltReading source)
        => source.Unit switch
        {
            DimensionUnits.Centimeters => DistanceFactory.Centimeters(source.Value),
            DimensionUnits.Inches => DistanceFactory.Inches(source.Value),
            _ => throw new ArgumentException($"Invalid dimension unit provided {source.Unit}"),
        };

    public static DewaltErrorException ToException(this DewaltError source)
        => new(source.ErrorCode, $"Received error message from Dewalt device: {source.ErrorCode}");
}
