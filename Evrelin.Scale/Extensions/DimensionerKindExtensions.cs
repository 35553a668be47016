/*
 * Builds, without throwing, a NotSupportedException naming an unrecognized dimensioner kind, for
 * the caller to throw.
 */
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Extensions;

public static class DimensionerKindExtensions
{
    public static NotSupportedException DetectedUnknownKindException(this DimensionerKind? kind)
    {
        return new NotSupportedException($"Detected unknown dimensioner kind {kind}!");
    }
}
