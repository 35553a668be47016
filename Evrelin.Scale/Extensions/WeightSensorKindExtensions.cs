/*
 * Builds, without throwing, a NotSupportedException naming an unrecognized weight sensor kind, for
 * the caller to throw.
 */
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Extensions;

public static class WeightSensorKindExtensions
{
    public static NotSupportedException DetectedUnknownKindException(this WeightSensorKind? kind)
    {
        return new NotSupportedException($"Detected unknown weight sensor kind {kind}!");
    }
}
