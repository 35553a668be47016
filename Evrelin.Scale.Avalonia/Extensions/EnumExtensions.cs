/*
 * Turns enumeration values into display data read from attributes on their members. The two
 * device-status lookups cache their per-value results in thread-safe dictionaries keyed by the
 * boxed value. Both accept any IConvertible but reject non-enum types when they compute a result.
 * Display reads a DisplayAttribute name without caching.
 */
using Evrelin.Scale.Enums;
using Evrelin.Scale.Enums.Attributes;

using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Evrelin.Scale.Avalonia.Extensions;
public static class EnumExtensions
{
    static readonly ConcurrentDictionary<object, string?> DeviceStatusTextCache = new();
    static readonly ConcurrentDictionary<object, StatusKind?> DeviceStatusKindCache = new();

    public static string? DeviceStatusText(this IConvertible value)
    {
        ArgumentNullException.ThrowIfNull(value, nameof(value));

        // The factory runs only when the value is not yet cached. GetOrAdd may still run it more
        // than once under concurrent first calls, and an exception thrown inside it leaves nothing
        // cached.
        return DeviceStatusTextCache.GetOrAdd(value, _ =>
        {
            var type = value.GetType();
            if (!type.IsEnum)
                throw new NotSupportedException($"{nameof(DeviceStatusText)} can only be used with enumeration types!");

            // Enum.GetName returns null for a value with no named member, such as a combined flag
            // or an out-of-range number, so no member is looked up.
            var memName = Enum.GetName(type, value);
            var member = memName is null
                ? null
                : type.GetMember(memName).Single();
            // Falls back in order to the attribute text, then the member name, then the value's
            // own string form.
            return (member?.GetCustomAttribute<DeviceStatusAttribute>()?.Text) ?? memName ?? $"{value}";
        });
    }

    public static StatusKind? DeviceStatusKind(this IConvertible value)
    {
        ArgumentNullException.ThrowIfNull(value, nameof(value));

        return DeviceStatusKindCache.GetOrAdd(value, _ =>
        {
            var type = value.GetType();
            if (!type.IsEnum)
                throw new NotSupportedException($"{nameof(DeviceStatusKind)} can only be used with enumeration types!");

            var memName = Enum.GetName(type, value);
            var member = memName is null
                ? null
                : type.GetMember(memName).Single();
            // The result is null when the value has no name or its member lacks a
            // DeviceStatusAttribute, and that null is cached as well.
            return member?.GetCustomAttribute<DeviceStatusAttribute>()?.Kind;
        });
    }

    /// <see cref="https://learn.microsoft.com/en-us/dotnet/api/system.enum.tryparse?view=net-7.0#examples"/>
    /// <see cref="https://stackoverflow.com/a/1415187"/>
    public static string Display<TEnum>(this TEnum value)
        where TEnum : Enum
    {
        // Finds the member by the value's ToString name. When there is no such member or no
        // DisplayAttribute on it, the result is null.
        var member = value.GetType()
            .GetMember(value.ToString())
            .FirstOrDefault();

        if (member is null)
            return null!;

        var displayAttribute = member.GetCustomAttributes<DisplayAttribute>(false)
            .FirstOrDefault();
        return displayAttribute?.Name!;
    }
}
