/*
 * Background reader of Dimensions and DimensionerStatus that also raises per-axis readings.
 */
using System;
using global::Evrelin.Scale.Core.Records;
using global::Evrelin.Scale.Enums;

namespace Evrelin.Scale.Contracts;

public interface IDimensioner : IBackgroundReader<Dimensions, DimensionerStatus>
{
    event EventHandler<DimensionerAxis>? AxisReadingReceived;
}
