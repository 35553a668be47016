/*
 * Positional record pairing one weight and dimensions sample with its timestamp.
 */
using Evrelin.Scale.Core.Records;
using System;

namespace Evrelin.Scale.Services.Records
{
    public record DeviceActivityReading
    (
        DateTime Timestamp,
        Weight Weight,
        Dimensions Dimensions
    );
}
