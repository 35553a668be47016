/*
 * Enum helpers for raw bytes. IsDefined needs T's underlying type to be byte, as it is for
 * JrtHeaderType.
 */
using System;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Extensions;

public static class ByteExtensions
{
    public static T ToEnum<T>(this byte source)
    {
        // Enum.Parse on the decimal text also accepts undefined values.
        return (T)Enum.Parse(typeof(T), source.ToString());
    }

    public static bool IsEnum<T>(this byte source)
    {
        return Enum.IsDefined(typeof(T), source);
    }
}
