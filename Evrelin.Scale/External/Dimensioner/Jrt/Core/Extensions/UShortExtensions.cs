/*
 * Enum helpers for 16-bit words. IsEnum needs T's underlying type to be ushort, as it is for the
 * register and status enums.
 */
using System;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Extensions;

public static class UShortExtensions
{
    public static T ToEnum<T>(this ushort source)
    {
        // Enum.Parse on the decimal text also returns undefined values rather than throwing.
        return (T)Enum.Parse(typeof(T), source.ToString());
    }

    public static bool IsEnum<T>(this ushort source)
    {
        return Enum.IsDefined(typeof(T), source);
    }
}
