/*
 * Reports taring support for any weight sensor: false unless it also implements ITareable, which
 * then decides.
 */
using Evrelin.Scale.Contracts;

namespace Evrelin.Scale.Extensions;

public static class IWeightSensorExtensions
{
    public static bool DeviceSupportsTaring(this IWeightSensor source)
    {
        return source is ITareable tareable
            ? tareable.DeviceSupportsTaring
            : false;
    }
}
